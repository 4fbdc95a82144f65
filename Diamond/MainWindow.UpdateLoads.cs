/*
 * Rebuilds the 3D overlays and legend entries for one model feature at a time: trapezoidal loads
 * in global and local axes, hydrostatic loads, deformation vectors, relaxations, node and element
 * numbering, temperature, temperature values, TVoid and warping. Each UpdateX wrapper returns
 * unless the form is active and the window is loaded. It then walks every view with SetView,
 * SgUpdateX and SaveView, or only the current view when IsLocked is true. Each SgUpdateX works on
 * curView: it detaches the old visuals from curView.Vp and empties them, then regenerates them
 * through a GenX call when the feature's flag is set. The initial and displaced geometry are drawn
 * according to DrawInit and DrawDisp, and legend panels are added or removed to match. Most
 * SgUpdateX methods wrap this in an optional WaitManager and finish with ApplyFontToLegend and
 * IsEnabled = true.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Diamond.Common;

namespace Diamond {
    using Microsoft.Win32;
    using OxyPlot;

    using System.Windows;
    using System.Windows.Media;
    using Library;

    using System.Windows.Controls;

    using System.Windows.Media.Media3D;
    using HelixToolkit.Wpf;
    using Quaternion = System.Windows.Media.Media3D.Quaternion;
    using Point = System.Windows.Point;

    public partial class MainWindow {
        /// <summary>
        /// Determines wether the visual for trapezoidal loads in global axes is drawn.
        /// </summary>
        private void SgUpdateTrapGlobalLoads() {
            // Returning here leaves the current view's visuals and legend exactly as they were
            // while the form is inactive.
            if (!formActive) return;

            // The flag is reset and then set again only from the menu check state, so after this
            // call TrapGlobalLoads mirrors TrapGlobalLoadsMenu.IsChecked.
            TrapGlobalLoads = false;

            // Wait stays null when ShowWait is false; every later use goes through ?. so no
            // progress window is shown in that case.
            WaitManager Wait = null;

            if (ShowWait) Wait = new WaitManager();

            // Input to the window is blocked while the visuals are rebuilt and is restored at the
            // end of the method.
            IsEnabled = false;

            if (TrapGlobalLoadsMenu.IsChecked)
                TrapGlobalLoads = true;

            // Both legend entries are removed up front and re-added further down only when the
            // overlay is drawn, so switching the overlay off leaves no stale legend line and
            // switching it on never adds a duplicate.
            if (LegendModelItemsPlotted.Children.Contains(_legendTrapGlobalLoadsPlot))
                LegendModelItemsPlotted.Children.Remove(_legendTrapGlobalLoadsPlot);
            if (LegendResults.Children.Contains(_spTrapGlobalLoadsValues))
                LegendResults.Children.Remove(_spTrapGlobalLoadsValues);

            // Remove previous Visual.
            if (curView.Vp.Children.Contains(curView.VisualTrapGlobalLoads))
                curView.Vp.Children.Remove(curView.VisualTrapGlobalLoads);
            // The Contains checks let these removals run safely when a visual was never added, for
            // example when it is null on the first pass or only the initial or only the displaced
            // copy was drawn last time.
            if (curView.Vp.Children.Contains(curView.VisualTrapGlobalLoadsValues))
                curView.Vp.Children.Remove(curView.VisualTrapGlobalLoadsValues);
            if (curView.Vp.Children.Contains(curView.VisualTrapGlobalLoadsDisp))
                curView.Vp.Children.Remove(curView.VisualTrapGlobalLoadsDisp);
            if (curView.Vp.Children.Contains(curView.VisualTrapGlobalLoadsDispValues))
                curView.Vp.Children.Remove(curView.VisualTrapGlobalLoadsDispValues);

            //Clear Visual.
            if (curView.VisualTrapGlobalLoads != null)
                curView.VisualTrapGlobalLoads.Children.Clear();

            // After emptying, the field is set to null, so a view with the overlay switched off
            // carries null visuals until the next regeneration.
            curView.VisualTrapGlobalLoads = null;

            if (curView.VisualTrapGlobalLoadsValues != null) {
                curView.VisualTrapGlobalLoadsValues.Children.Clear();
                // The values visuals are emptied of both their children and their Content model,
                // so no label geometry survives in either place.
                curView.VisualTrapGlobalLoadsValues.Content = null;
            }

            curView.VisualTrapGlobalLoadsValues = null;

            if (curView.VisualTrapGlobalLoadsDisp != null)
                curView.VisualTrapGlobalLoadsDisp.Children.Clear();

            curView.VisualTrapGlobalLoadsDisp = null;

            if (curView.VisualTrapGlobalLoadsDispValues != null) {
                curView.VisualTrapGlobalLoadsDispValues.Children.Clear();
                curView.VisualTrapGlobalLoadsDispValues.Content = null;
            }

            curView.VisualTrapGlobalLoadsDispValues = null;

            // Everything below runs only when the menu item is checked; otherwise the view ends
            // with no trapezoidal-global visuals and no legend entries for them.
            if (TrapGlobalLoads) {
                if (ShowWait)

                    Wait?.ShowMessage("Generating Visual for Trapezoidal Loads in Global Axes");


                // RedrawVisual starts false and goes by ref through both generator calls, so
                // either call can set it; its final value decides whether the values panel joins
                // the legend.
                var RedrawVisual = false;
                if (DrawInit) {
                    // The initial-geometry pass gives false as the first argument and passes
                    // DrawDisp through as the second, while the displaced pass below gives true
                    // and false.
                    GenTrapGlobalLoads(false, DrawDisp, out curView.VisualTrapGlobalLoads,
                        out curView.VisualTrapGlobalLoadsValues, ref RedrawVisual);
                    // The geometry visual and its values visual are added together, so they share
                    // the same presence in the viewport.
                    curView.Vp.Children.Add(curView.VisualTrapGlobalLoads);
                    curView.Vp.Children.Add(curView.VisualTrapGlobalLoadsValues);
                }

                // The displaced pass does not depend on DrawInit; with both DrawInit and DrawDisp
                // true, four visuals end up in curView.Vp.
                if (DrawDisp) {
                    GenTrapGlobalLoads(true, false, out curView.VisualTrapGlobalLoadsDisp,
                        out curView.VisualTrapGlobalLoadsDispValues, ref RedrawVisual);
                    curView.Vp.Children.Add(curView.VisualTrapGlobalLoadsDisp);
                    curView.Vp.Children.Add(curView.VisualTrapGlobalLoadsDispValues);
                }

                if (!LegendModelItemsPlotted.Children.Contains(_legendTrapGlobalLoadsPlot)) {
                    // The label embeds the trimmed current function name; for example a name of "
                    // F1 " gives "TRAP. LOADS GLOBAL AXES (F1)".
                    _legendTrapGlobalLoadsPlot.Text = @"TRAP. LOADS GLOBAL AXES (" + _currTrapGlobalFunction.Trim() + @")";
                    LegendModelItemsPlotted.Children.Add(_legendTrapGlobalLoadsPlot);
                }

                // The values panel appears only when a generator reported RedrawVisual as true,
                // and only once thanks to the Contains check.
                if (RedrawVisual && !LegendResults.Children.Contains(_spTrapGlobalLoadsValues))
                    LegendResults.Children.Add(_spTrapGlobalLoadsValues);
            }

            // The legend font is applied after all legend edits so that newly added entries pick
            // it up; it runs even when the overlay is off.
            ApplyFontToLegend();

            if (ShowWait)
                Wait?.EndWaiting();

            // Re-enabling is the last step, after the wait window has closed.
            IsEnabled = true;
        }

        /// <summary>
        /// Draws the visual with the trapezoidal loads along local axes in the same node from start and end value.
        /// </summary>
        private void UpdateTrapLocalLoads() {
            // Both conditions must hold; a loaded window whose form is inactive, or the reverse,
            // is left untouched.
            if (!(formActive && IsWindowLoaded)) return;

            // The updates will be made for all views.
            // Specifies wether we are updating all the views or not.
            if (IsLocked == false) {
                // Views are numbered from 1, so with TotNbViews = 3 the loop selects views 1, 2
                // and 3. SgUpdateTrapLocalLoads works on curView, so SetView must come before it
                // and SaveView after it, or the rebuilt visuals would not be stored for that
                // index.
                for (var i = 0; i < TotNbViews; i++) {
                    SetView(i + 1);
                    SgUpdateTrapLocalLoads();
                    SaveView(i + 1);
                }

                // After the loop the last view is selected, so the view named by curViewIdx is
                // selected again.
                SetView(curViewIdx);
            } else {
                // When the views are locked, only the current view is rebuilt and then saved under
                // curViewIdx.
                SgUpdateTrapLocalLoads();
                SaveView(curViewIdx);
            }
        }

        /// <summary>
        /// Follows the same steps as SgUpdateTrapGlobalLoads, using TrapLocalLoadsMenu, the
        /// local-axes visuals, _legendTrapLocalLoadsPlot and _spTrapLocalLoadsValues.
        /// </summary>
        private void SgUpdateTrapLocalLoads() {
            if (!formActive) return;

            // TrapLocalLoads is cleared and then set only from TrapLocalLoadsMenu, so the field
            // follows the menu after this call.
            TrapLocalLoads = false;

            WaitManager Wait = null;

            if (ShowWait) Wait = new WaitManager();

            IsEnabled = false;

            if (TrapLocalLoadsMenu.IsChecked)
                TrapLocalLoads = true;

            // The legend entries are removed first and re-added below only if drawn, which keeps
            // the legend free of duplicates.
            if (LegendModelItemsPlotted.Children.Contains(_legendTrapLocalLoadsPlot))
                LegendModelItemsPlotted.Children.Remove(_legendTrapLocalLoadsPlot);
            if (LegendResults.Children.Contains(_spTrapLocalLoadsValues))
                LegendResults.Children.Remove(_spTrapLocalLoadsValues);

            // Remove previous visual.
            if (curView.Vp.Children.Contains(curView.VisualTrapLocalLoads))
                curView.Vp.Children.Remove(curView.VisualTrapLocalLoads);
            if (curView.Vp.Children.Contains(curView.VisualTrapLocalLoadsValues))
                curView.Vp.Children.Remove(curView.VisualTrapLocalLoadsValues);
            if (curView.Vp.Children.Contains(curView.VisualTrapLocalLoadsDisp))
                curView.Vp.Children.Remove(curView.VisualTrapLocalLoadsDisp);
            if (curView.Vp.Children.Contains(curView.VisualTrapLocalLoadsDispValues))
                curView.Vp.Children.Remove(curView.VisualTrapLocalLoadsDispValues);

            //Clear the visual.
            if (curView.VisualTrapLocalLoads != null)
                curView.VisualTrapLocalLoads.Children.Clear();

            // Nulling after Children.Clear leaves a null field when the overlay is off; the
            // Contains checks at the top handle null on the next call.
            curView.VisualTrapLocalLoads = null;

            if (curView.VisualTrapLocalLoadsValues != null) {
                curView.VisualTrapLocalLoadsValues.Children.Clear();
                // Both the children and the Content of the values visual are dropped so that no
                // old labels remain.
                curView.VisualTrapLocalLoadsValues.Content = null;
            }

            curView.VisualTrapLocalLoadsValues = null;

            if (curView.VisualTrapLocalLoadsDisp != null)
                curView.VisualTrapLocalLoadsDisp.Children.Clear();

            curView.VisualTrapLocalLoadsDisp = null;

            if (curView.VisualTrapLocalLoadsDispValues != null) {
                curView.VisualTrapLocalLoadsDispValues.Children.Clear();
                curView.VisualTrapLocalLoadsDispValues.Content = null;
            }

            curView.VisualTrapLocalLoadsDispValues = null;

            if (TrapLocalLoads) {
                if (ShowWait)

                    Wait?.ShowMessage("Generating Visual for Trapezoidal Loads in Local Axes");


                // As with the global loads, RedrawVisual collects the result of both generator
                // calls and controls the values legend at the end.
                var RedrawVisual = false;
                if (DrawInit) {
                    // The initial pass receives DrawDisp as its second argument; the displaced
                    // pass below receives false.
                    GenTrapLocalLoads(false, DrawDisp, out curView.VisualTrapLocalLoads,
                        out curView.VisualTrapLocalLoadsValues, ref RedrawVisual);
                    curView.Vp.Children.Add(curView.VisualTrapLocalLoads);
                    curView.Vp.Children.Add(curView.VisualTrapLocalLoadsValues);
                }

                if (DrawDisp) {
                    // The displaced visuals are generated independently of DrawInit.
                    GenTrapLocalLoads(true, false, out curView.VisualTrapLocalLoadsDisp,
                        out curView.VisualTrapLocalLoadsDispValues, ref RedrawVisual);
                    curView.Vp.Children.Add(curView.VisualTrapLocalLoadsDisp);
                    curView.Vp.Children.Add(curView.VisualTrapLocalLoadsDispValues);
                }

                if (!LegendModelItemsPlotted.Children.Contains(_legendTrapLocalLoadsPlot)) {
                    // The label uses the trimmed _currTrapLocalFunction, so surrounding spaces in
                    // the name never reach the legend.
                    _legendTrapLocalLoadsPlot.Text = @"TRAP. LOADS LOCAL AXES (" + _currTrapLocalFunction.Trim() + @")";
                    LegendModelItemsPlotted.Children.Add(_legendTrapLocalLoadsPlot);
                }

                // The values panel is shown only if a generator set RedrawVisual.
                if (RedrawVisual && !LegendResults.Children.Contains(_spTrapLocalLoadsValues))
                    LegendResults.Children.Add(_spTrapLocalLoadsValues);
            }

            // The font is applied after the legend edits so that the added entries are styled too.
            ApplyFontToLegend();

            if (ShowWait)
                Wait?.EndWaiting();

            IsEnabled = true;
        }

        /// <summary>
        /// Draws the visual with the hydrostatic loads.
        /// </summary>
        private void UpdateHyLoads() {
            // The wrapper follows the same view-walking pattern as UpdateTrapLocalLoads, with
            // SgUpdateHyLoads doing the per-view work.
            if (!(formActive && IsWindowLoaded)) return;

            // The updates will be made for all views.
            if (IsLocked == false) // Specifies wether we are updating all the views or not.
            {
                // Each view, from 1 to TotNbViews, is selected, rebuilt and saved in that order.
                for (var i = 0; i < TotNbViews; i++) {
                    SetView(i + 1);
                    SgUpdateHyLoads();
                    SaveView(i + 1);
                }

                // This restores the view named by curViewIdx after the last view in the loop was
                // selected.
                SetView(curViewIdx);
            } else {
                SgUpdateHyLoads();
                SaveView(curViewIdx);
            }
        }

        /// <summary>
        /// The same cleanup and regeneration pattern is used, but no menu is read here: drawing
        /// depends only on the HyLoads field as it stands when the method runs.
        /// </summary>
        private void SgUpdateHyLoads() {
            if (!formActive) return;

            WaitManager Wait = null;

            if (ShowWait)

                Wait = new WaitManager();


            // The hydrostatic legend entry and values panel are removed before the rebuild and
            // added back only when HyLoads is true.
            if (LegendModelItemsPlotted.Children.Contains(_legendHyLoadsPlot))
                LegendModelItemsPlotted.Children.Remove(_legendHyLoadsPlot);
            if (LegendResults.Children.Contains(_spHyLoadsValues))
                LegendResults.Children.Remove(_spHyLoadsValues);

            // Remove previous visual.
            if (curView.Vp.Children.Contains(curView.VisualHyLoads))
                curView.Vp.Children.Remove(curView.VisualHyLoads);
            if (curView.Vp.Children.Contains(curView.VisualHyLoadsValues))
                curView.Vp.Children.Remove(curView.VisualHyLoadsValues);
            if (curView.Vp.Children.Contains(curView.VisualHyLoadsDisp))
                curView.Vp.Children.Remove(curView.VisualHyLoadsDisp);
            if (curView.Vp.Children.Contains(curView.VisualHyLoadsDispValues))
                curView.Vp.Children.Remove(curView.VisualHyLoadsDispValues);

            // Clear the visual.
            if (curView.VisualHyLoadsDisp != null)
                curView.VisualHyLoadsDisp.Children.Clear();

            // The displaced visuals are handled before the initial ones here; each field is
            // emptied and nulled on its own, so the order does not change the result.
            curView.VisualHyLoadsDisp = null;

            if (curView.VisualHyLoadsDispValues != null) {
                curView.VisualHyLoadsDispValues.Children.Clear();
                curView.VisualHyLoadsDispValues.Content = null;
            }

            curView.VisualHyLoadsDispValues = null;

            if (curView.VisualHyLoads != null)
                curView.VisualHyLoads.Children.Clear();

            // With the field null, the next call's Contains check is simply false, and no detached
            // visual is kept.
            curView.VisualHyLoads = null;

            if (curView.VisualHyLoadsValues != null) {
                curView.VisualHyLoadsValues.Children.Clear();
                curView.VisualHyLoadsValues.Content = null;
            }

            curView.VisualHyLoadsValues = null;

            // When HyLoads is false, the method ends with all four hydrostatic visuals null and
            // out of the viewport.
            if (HyLoads) {
                if (ShowWait)

                    Wait?.ShowMessage("Generating Visual for Hydrostatic Loads");


                // RedrawVisual is passed through both calls, but the values legend below is added
                // whether or not it was set.
                var RedrawVisual = false;
                if (DrawInit) {
                    // The initial pass is given DrawDisp; the displaced pass below is given true
                    // and false.
                    GenHyLoads(false, DrawDisp, out curView.VisualHyLoads, out curView.VisualHyLoadsValues, ref RedrawVisual);
                    curView.Vp.Children.Add(curView.VisualHyLoads);
                    curView.Vp.Children.Add(curView.VisualHyLoadsValues);
                }

                if (DrawDisp) {
                    GenHyLoads(true, false, out curView.VisualHyLoadsDisp, out curView.VisualHyLoadsDispValues, ref RedrawVisual);
                    curView.Vp.Children.Add(curView.VisualHyLoadsDisp);
                    curView.Vp.Children.Add(curView.VisualHyLoadsDispValues);
                }

                if (!LegendModelItemsPlotted.Children.Contains(_legendHyLoadsPlot)) {
                    // The label is fixed text and does not depend on any function name.
                    _legendHyLoadsPlot.Text = @"HYDROSTATIC LOADS";
                    LegendModelItemsPlotted.Children.Add(_legendHyLoadsPlot);
                }

                // Unlike the trapezoidal loads, the values panel is added whenever the overlay is
                // drawn, guarded only against duplicates.
                if (!LegendResults.Children.Contains(_spHyLoadsValues))
                    LegendResults.Children.Add(_spHyLoadsValues);
            }

            ApplyFontToLegend();

            if (ShowWait)
                Wait?.EndWaiting();

            IsEnabled = true;
        }

        /// <summary>
        /// Draws the visual with the Deformation Vectors.
        /// </summary>
        private void UpdateDefVects() {
            // The wrapper uses the same all-views or current-view logic, with SgUpdateDefVects as
            // the per-view step.
            if (!(formActive && IsWindowLoaded)) return;

            // The updates will be made for all views.
            if (IsLocked == false) // Specifies wether we are updating all the views or not.
            {
                for (var i = 0; i < TotNbViews; i++) {
                    SetView(i + 1);
                    SgUpdateDefVects();
                    SaveView(i + 1);
                }

                SetView(curViewIdx);
            } else {
                SgUpdateDefVects();
                SaveView(curViewIdx);
            }
        }

        /// <summary>
        /// Rebuilds the speed and acceleration vector visuals of the current view and makes no
        /// legend changes.
        /// </summary>
        private void SgUpdateDefVects() {
            if (!formActive) return;

            WaitManager Wait = null;

            if (ShowWait)

                Wait = new WaitManager();


            // Remove previous visual.
            if (curView.Vp.Children.Contains(curView.VisualDeformVectV))
                curView.Vp.Children.Remove(curView.VisualDeformVectV);
            // Both vector visuals are detached before regeneration, whichever of the two flags is
            // now set.
            if (curView.Vp.Children.Contains(curView.VisualDeformVectA))
                curView.Vp.Children.Remove(curView.VisualDeformVectA);

            // Clear the visual.
            if (curView.VisualDeformVectV != null)
                curView.VisualDeformVectV.Children.Clear();

            // Nulling leaves the field empty when DrawSpeedV is false, so no old speed vectors are
            // kept.
            curView.VisualDeformVectV = null;

            if (curView.VisualDeformVectA != null)
                curView.VisualDeformVectA.Children.Clear();

            curView.VisualDeformVectA = null;

            if (ShowWait)

                Wait?.ShowMessage("Generating Visual for Hydrostatic Loads");


            // The speed and acceleration passes are independent; with both DrawSpeedV and DrawAccV
            // true, two visuals are added, and the string argument is the only difference between
            // the two calls.
            if (DrawSpeedV) {
                GenDefVects("Speed", out curView.VisualDeformVectV);
                curView.Vp.Children.Add(curView.VisualDeformVectV);
            }

            if (DrawAccV) {
                GenDefVects("Acc", out curView.VisualDeformVectA);
                curView.Vp.Children.Add(curView.VisualDeformVectA);
            }

            // The wait window is closed before the window is re-enabled.
            if (ShowWait)

                Wait?.EndWaiting();
            IsEnabled = true;
        }

        /// <summary>
        /// Updates visual representation for all available bulk relaxations in the model.
        /// </summary>
        /// <remarks>
        /// It shows these bulk relaxations in the drawing area and leaves an appropriate legend info.
        /// If the model has no bulk relaxations then the legend won't/doesn't show it.
        /// </remarks>
        private void UpdateRelax() {
            // The view-walking pattern is the same as for the loads; SgUpdateRelax does the
            // per-view work.
            if (!(formActive && IsWindowLoaded)) return;

            // The updates will be made for all views.
            if (IsLocked == false) {
                // Each view is selected before SgUpdateRelax runs and saved right after, so every
                // view gets its own relaxation visuals.
                for (var i = 0; i < TotNbViews; i++) {
                    SetView(i + 1);
                    SgUpdateRelax();
                    SaveView(i + 1);
                }

                SetView(curViewIdx);
            } else {
                SgUpdateRelax();
                SaveView(curViewIdx);
            }
        }

        /// <summary>
        /// Rebuilds the relaxation visuals of the current view. Unlike the load overlays, the
        /// fields are emptied but not nulled, and the relaxation legend is rebuilt through
        /// RemoveLegendRelaxations and AddLegendRelaxations.
        /// </summary>
        private void SgUpdateRelax() {
            if (!formActive) return;

            WaitManager Wait = null;

            if (ShowWait)

                Wait = new WaitManager();


            IsEnabled = false;

            // IsChecked is a nullable bool, so an indeterminate button state (null) maps to false
            // and turns relaxations off.
            Relax = RelaxButton.IsChecked.GetValueOrDefault();

            // Relaxation legend entries are removed before the rebuild; AddLegendRelaxations at
            // the end runs whether or not Relax is set.
            RemoveLegendRelaxations();

            if (LegendModelItemsPlotted.Children.Contains(_legendRelaxPlot))
                LegendModelItemsPlotted.Children.Remove(_legendRelaxPlot);

            // Both visuals are detached even if only one of them was added on the previous pass.
            if (curView.Vp.Children.Contains(curView.VisualRelax))
                curView.Vp.Children.Remove(curView.VisualRelax);
            if (curView.Vp.Children.Contains(curView.VisualRelaxDisplaced))
                curView.Vp.Children.Remove(curView.VisualRelaxDisplaced);

            // These fields are cleared but kept, so when Relax is false they hold emptied objects
            // that are not in the viewport.
            if (curView.VisualRelax != null)
                curView.VisualRelax.Children.Clear();
            if (curView.VisualRelaxDisplaced != null)
                curView.VisualRelaxDisplaced.Children.Clear();

            if (ShowWait)

                Wait?.ShowMessage("Generating Visual for Voids");
            

            // Everything below runs only when the button was checked.
            if (Relax == true) {
                // Create the Relax Visual object and/or the corresponding displaced Visual.
                curView.VisualRelax = GenRelax(false, DrawDisp);
                // A displaced visual is generated only when the model has results and
                // displacements; otherwise the field keeps the object emptied above.
                if (modelWithResults == true && HasDisplacements == true)
                    curView.VisualRelaxDisplaced = GenRelax(true, false);

                // Only draw Initial Model Visuals if specified.
                if (DrawInit == true && curView.VisualRelax != null)
                    curView.Vp.Children.Add(curView.VisualRelax);

                // Only draw Displaced Model Visuals if specified.
                if (modelWithResults == true && HasDisplacements == true && DrawDisp == true && curView.VisualRelaxDisplaced != null)
                    curView.Vp.Children.Add(curView.VisualRelaxDisplaced);

                // The plot legend entry is added once, and only when relaxations are drawn.
                if (!LegendModelItemsPlotted.Children.Contains(_legendRelaxPlot))
                    LegendModelItemsPlotted.Children.Add(_legendRelaxPlot);
            }

            // This runs after the visuals are regenerated, so the legend reflects the current
            // state of the model.
            AddLegendRelaxations();

            ApplyFontToLegend();

            if (ShowWait)

                Wait?.EndWaiting();
            IsEnabled = true;
        }

        /// <summary>
        /// Updates visual representation for the node numbering.
        /// </summary>
        /// <remarks>
        /// It shows the node numbering in the drawing area.
        /// </remarks>
        private void UpdateNodeNumbering() {
            // The wrapper follows the same pattern as the other UpdateX methods, with
            // SgUpdateNodeNumbering doing the per-view work.
            if (!(formActive && IsWindowLoaded)) return;

            // The updates will be made for all views.
            if (IsLocked == false) {
                // Every view from 1 to TotNbViews is rebuilt and saved in turn.
                for (var i = 0; i < TotNbViews; i++) {
                    SetView(i + 1);
                    SgUpdateNodeNumbering();
                    SaveView(i + 1);
                }

                SetView(curViewIdx);
            } else {
                SgUpdateNodeNumbering();
                SaveView(curViewIdx);
            }
        }

        /// <summary>
        /// Rebuilds the node-number text visuals of the current view for the initial and the
        /// displaced geometry; no legend entries are changed.
        /// </summary>
        private void SgUpdateNodeNumbering() {
            if (!formActive) return;

            WaitManager Wait = null;

            if (ShowWait)

                Wait = new WaitManager();


            IsEnabled = false;

            // The initial and displaced text visuals are detached before they are emptied, so the
            // viewport never shows half-cleared labels.
            if (curView.Vp.Children.Contains(curView.VisualNodesText))
                curView.Vp.Children.Remove(curView.VisualNodesText);

            if (curView.Vp.Children.Contains(curView.VisualNodesTextDisplacements))
                curView.Vp.Children.Remove(curView.VisualNodesTextDisplacements);

            if (curView.VisualNodesText != null) {
                // ClearTextModels runs before Children.Clear, so the text models held by the
                // visual are dropped as well as its children.
                curView.VisualNodesText.ClearTextModels();
                curView.VisualNodesText.Children.Clear();
            }

            if (curView.VisualNodesTextDisplacements != null) {
                curView.VisualNodesTextDisplacements.ClearTextModels();
                curView.VisualNodesTextDisplacements.Children.Clear();
            }

            // When NodeNumbering is false, the emptied visuals stay in their fields but out of the
            // viewport.
            if (NodeNumbering) // The node numbering must be displayed.
            {
                if (ShowWait)

                    Wait?.ShowMessage("Generating Visual for Node Numbering");


                // The undeformed numbering is drawn only when DrawInit is true;
                // GenNodesNumbering(false) returns a fresh visual that replaces the emptied one.
                if (DrawInit == true) {
                    curView.VisualNodesText = GenNodesNumbering(false);

                    curView.Vp.Children.Add(curView.VisualNodesText);
                }

                // Displaced labels need both results and DrawDisp; & evaluates both plain bools
                // and gives the same result as && here.
                if (modelWithResults == true & DrawDisp == true) {
                    curView.VisualNodesTextDisplacements = GenNodesNumbering(true);

                    curView.Vp.Children.Add(curView.VisualNodesTextDisplacements);
                }
            }

            ApplyFontToLegend();

            if (ShowWait)

                Wait?.EndWaiting();
            IsEnabled = true;
        }

        /// <summary>
        /// Updates visual representation for the Element numbering.
        /// </summary>
        /// <remarks>
        /// It shows the Element numbering in the drawing area.
        /// </remarks>
        private void UpdateElementNumbering() {
            // The wrapper uses the same all-views or current-view logic, with
            // SgUpdateElementNumbering as the per-view step.
            if (!(formActive && IsWindowLoaded)) return;

            // The updates will be made for all views.
            if (IsLocked == false) {
                for (var i = 0; i < TotNbViews; i++) {
                    SetView(i + 1);
                    SgUpdateElementNumbering();
                    SaveView(i + 1);
                }

                SetView(curViewIdx);
            } else {
                SgUpdateElementNumbering();
                SaveView(curViewIdx);
            }
        }

        /// <summary>
        /// Mirrors SgUpdateNodeNumbering for element numbers, using VisualElements and
        /// VisualElementsDisplacements.
        /// </summary>
        private void SgUpdateElementNumbering() {
            if (!formActive) return;

            WaitManager Wait = null;

            if (ShowWait)

                Wait = new WaitManager();


            IsEnabled = false;

            if (curView.Vp.Children.Contains(curView.VisualElements))
                curView.Vp.Children.Remove(curView.VisualElements);

            if (curView.Vp.Children.Contains(curView.VisualElementsDisplacements))
                curView.Vp.Children.Remove(curView.VisualElementsDisplacements);

            if (curView.VisualElements != null) {
                // The text models are cleared first and then the children, as with the node
                // labels.
                curView.VisualElements.ClearTextModels();
                curView.VisualElements.Children.Clear();
            }

            if (curView.VisualElementsDisplacements != null) {
                curView.VisualElementsDisplacements.ClearTextModels();
                curView.VisualElementsDisplacements.Children.Clear();
            }

            // When ElementNumbering is false, the emptied visuals are kept in their fields but not
            // shown.
            if (ElementNumbering) // The Element numbering must be displayed.
            {
                if (ShowWait)

                    Wait?.ShowMessage("Generating Visual for Element Numbering");


                if (DrawInit == true) {
                    curView.VisualElements = GenElementsNumbering(false);

                    curView.Vp.Children.Add(curView.VisualElements);
                }

                // Displaced element labels require model results as well as DrawDisp.
                if (modelWithResults == true & DrawDisp == true) {
                    curView.VisualElementsDisplacements = GenElementsNumbering(true);

                    curView.Vp.Children.Add(curView.VisualElementsDisplacements);
                }
            }

            ApplyFontToLegend();

            if (ShowWait)

                Wait?.EndWaiting();
            IsEnabled = true;
        }

        /// <summary>
        /// Updates visual representation for all available Solid_Temperature_Gradient in the model.
        /// </summary>
        /// <remarks>
        /// It shows these Solid_Temperature_Gradient in the drawing area and leaves an appropriate legend info.
        /// </remarks>
        private void UpdateTemperature() {
            // The view-walking wrapper calls SgUpdateTemperature once per view, or once for the
            // current view when locked.
            if (!(formActive && IsWindowLoaded)) return;

            // The updates will be made for all views.
            if (IsLocked == false) // Specifies wether we are updating all the views or not.
            {
                for (var i = 0; i < TotNbViews; i++) {
                    SetView(i + 1);
                    SgUpdateTemperature();
                    SaveView(i + 1);
                }

                SetView(curViewIdx);
            } else {
                SgUpdateTemperature();
                SaveView(curViewIdx);
            }
        }

        //A method that updates temperatures
        private void SgUpdateTemperature() {
            if (!formActive) return;

            // A viewport with zero width or height leaves the method before any change, so the old
            // temperature visual and legend stay as they were; this check comes before the wait
            // window and IsEnabled are touched.
            if (curView.Vp.ActualWidth == 0 || curView.Vp.ActualHeight == 0)
                return;

            WaitManager Wait = null;

            if (ShowWait)

                Wait = new WaitManager();


            IsEnabled = false;

            // The temperature legend entry and the _spTemp panel are removed first and re-added
            // only when Temperature is true.
            if (LegendModelItemsPlotted.Children.Contains(_legendTemperaturePlot))
                LegendModelItemsPlotted.Children.Remove(_legendTemperaturePlot);
            if (LegendResults.Children.Contains(_spTemp))
                LegendResults.Children.Remove(_spTemp);

            if (curView.Vp.Children.Contains(curView.VisualSolidsTemp))
                curView.Vp.Children.Remove(curView.VisualSolidsTemp);

            // The field is cleared but not nulled; with Temperature false it keeps an emptied
            // object outside the viewport.
            if (curView.VisualSolidsTemp != null)
                curView.VisualSolidsTemp.Children.Clear();

            if (ShowWait)

                Wait?.ShowMessage("Generating Visual for Temperature");


            if (Temperature == true) {
                // GenTemperature assigns the visual through out, and it is added to the viewport
                // only after the legend entries are restored.
                GenTemperature(out curView.VisualSolidsTemp);

                if (!LegendModelItemsPlotted.Children.Contains(_legendTemperaturePlot))
                    LegendModelItemsPlotted.Children.Add(_legendTemperaturePlot);
                // _spTemp is shown alongside the plot entry, each guarded against duplicates.
                if (!LegendResults.Children.Contains(_spTemp))
                    LegendResults.Children.Add(_spTemp);

                curView.Vp.Children.Add(curView.VisualSolidsTemp);
            }

            ApplyFontToLegend();

            if (ShowWait)

                Wait?.EndWaiting();
            IsEnabled = true;
        }


        //A method that updates temperatures
        private void UpdateTempValues() {
            // The same view-walking pattern runs SgUpdateTempValues for each view or only the
            // current one.
            if (!(formActive && IsWindowLoaded)) return;

            // The updates will be made for all views.
            if (IsLocked == false) // Specifies wether we are updating all the views or not.
            {
                for (var i = 0; i < TotNbViews; i++) {
                    SetView(i + 1);
                    SgUpdateTempValues();
                    SaveView(i + 1);
                }

                SetView(curViewIdx);
            } else {
                SgUpdateTempValues();
                SaveView(curViewIdx);
            }
        }

        /// <summary>
        /// Rebuilds the temperature value labels of the current view; it touches no legend entries,
        /// although it still calls ApplyFontToLegend.
        /// </summary>
        private void SgUpdateTempValues() {
            if (!formActive) return;

            // As in SgUpdateTemperature, a zero-sized viewport stops the method before anything is
            // removed.
            if (curView.Vp.ActualWidth == 0 || curView.Vp.ActualHeight == 0)
                return;

            WaitManager Wait = null;

            if (ShowWait)

                Wait = new WaitManager();


            IsEnabled = false;

            if (curView.Vp.Children.Contains(curView.VisualSolidsTempValues))
                curView.Vp.Children.Remove(curView.VisualSolidsTempValues);

            if (curView.VisualSolidsTempValues != null) {
                // Text models and children are both dropped before the field is nulled at the next
                // step.
                curView.VisualSolidsTempValues.ClearTextModels();
                curView.VisualSolidsTempValues.Children.Clear();
            }

            curView.VisualSolidsTempValues = null;

            // Labels are generated only when the model has nodes and results, and only for the two
            // temperature scenarios; in every other case the field stays null.
            if (NbNodes > 0 && modelWithResults) {
                if (TypeScenario == Scenario.OldTemperat || TypeScenario == Scenario.Temperature) {
                    if (ShowWait)

                        Wait?.ShowMessage("Generating Visual for Temperature Values");


                    // GenTempValues returns a new visual, which becomes curView's field and is
                    // added to the viewport.
                    curView.VisualSolidsTempValues = GenTempValues();
                    curView.Vp.Children.Add(curView.VisualSolidsTempValues);
                }
            }

            ApplyFontToLegend();

            if (ShowWait)

                Wait?.EndWaiting();
            IsEnabled = true;
        }

        /// <summary>
        /// Updates visual representation for all TVoid parts in the model.
        /// </summary>
        /// <remarks>
        /// It shows these TVoid parts of the model in the drawing area and leaves an appropriate legend info.
        /// </remarks>
        private void UpdateTVoid() {
            // The wrapper uses the same all-views or current-view logic, with SgUpdateTVoid as the
            // per-view step.
            if (!(formActive && IsWindowLoaded)) return;

            // The updates will be made for all views.
            if (IsLocked == false) // Specifies wether we are updating all the views or not.
            {
                for (var i = 0; i < TotNbViews; i++) {
                    SetView(i + 1);
                    SgUpdateTVoid();
                    SaveView(i + 1);
                }

                SetView(curViewIdx);
            } else {
                SgUpdateTVoid();
                SaveView(curViewIdx);
            }
        }

        /// <summary>
        /// Rebuilds the TVoid visual of the current view; unlike the temperature overlay, it adds
        /// no legend entries.
        /// </summary>
        private void SgUpdateTVoid() {
            if (!formActive) return;

            // A zero-sized viewport skips the rebuild and leaves the previous TVoid visual in
            // place.
            if (curView.Vp.ActualWidth == 0 || curView.Vp.ActualHeight == 0)
                return;

            WaitManager Wait = null;

            if (ShowWait)

                Wait = new WaitManager();


            IsEnabled = false;

            if (curView.Vp.Children.Contains(curView.VisualTVoid))
                curView.Vp.Children.Remove(curView.VisualTVoid);

            // The field is emptied but kept, so with TVoid false it stays as an emptied object out
            // of the viewport.
            if (curView.VisualTVoid != null)
                curView.VisualTVoid.Children.Clear();

            if (ShowWait)

                Wait?.ShowMessage("Generating Visual for TVoid");


            if (TVoid == true) {
                // GenTVoid fills the field through out before the visual is added to curView.Vp.
                GenTVoid(out curView.VisualTVoid);
                curView.Vp.Children.Add(curView.VisualTVoid);
            }

            ApplyFontToLegend();

            if (ShowWait)

                Wait?.EndWaiting();
            IsEnabled = true;
        }

        /// <summary>
        /// Updates the warping visual.
        /// </summary>
        private void UpdateWarping() {
            // The same all-views or current-view wrapper as above, applied to SgUpdateWarping.
            if (!(formActive && IsWindowLoaded)) return;

            // The updates will be made for all views.
            if (IsLocked == false) // Specifies wether we are updating all the views or not.
            {
                // Each view from 1 to TotNbViews is selected, rebuilt and saved, and the view
                // named by curViewIdx is selected again afterwards.
                for (var i = 0; i < TotNbViews; i++) {
                    SetView(i + 1);
                    SgUpdateWarping();
                    SaveView(i + 1);
                }

                SetView(curViewIdx);
            } else {
                SgUpdateWarping();
                SaveView(curViewIdx);
            }
        }
    }
}
