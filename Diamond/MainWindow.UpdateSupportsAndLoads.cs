/*
 * Rebuilds the 3D overlays of a structural model in the active view's viewport and keeps the
 * legend panels in step with them. The overlays are supports, reactions, point loads and
 * distributed loads. Each Sg method works only on curView: it detaches the old visuals from Vp and
 * the legend, clears them, then, if its toggle is on, regenerates them through the matching Gen
 * method and attaches the results. Regeneration can run for the undeformed model (DrawInit), the
 * displaced model (DrawDisp) or both. The Update wrappers either repeat this for every view
 * through SetView and SaveView, or, when IsLocked, only for the current one. The window is
 * disabled during each rebuild and an optional wait indicator is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Xml.Serialization;
using Diamond.Common;
using Diamond.Common.Models;
using HelixToolkit.Wpf;
using Xceed.Wpf.Toolkit;
using HTK = HelixToolkit.Wpf;

namespace Diamond
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow 
    {
        #region View3D

        /// <summary>
        /// Rebuilds support visuals for curView alone and does not call SaveView itself, so
        /// persisting the result into a stored view is up to the caller.
        /// </summary>
        private void SgUpdateSupports()
        {
            if (!formActive) return;
            // A viewport of zero width or height, for example one not yet laid out, leaves the
            // existing support visuals untouched; returning here also happens before the window is
            // disabled, so nothing needs restoring.
            if (curView.Vp.ActualWidth == 0 || curView.Vp.ActualHeight == 0) return;
            // wm is null unless ShowWait is set, which is why every later call on it goes through
            // the null-conditional operator.
            var wm = ShowWait ? new WaitManager() : null;
            // Input stays blocked from here until the final line re-enables the window, so a
            // rebuild cannot be re-entered through the menus while the viewport is half torn down.
            IsEnabled = false;

            // Everything is detached from the legend and viewport before being cleared, and each
            // Contains check turns the removal into a no-op when the item was never attached, as
            // on the first call or after supports were switched off.
            if (LegendModelItemsPlotted.Children.Contains(_legendSupportPlot)) LegendModelItemsPlotted.Children.Remove(_legendSupportPlot);
            if (curView.Vp.Children.Contains(curView.VisualSupportsArrows)) curView.Vp.Children.Remove(curView.VisualSupportsArrows);
            if (curView.Vp.Children.Contains(curView.VisualSupportsBlockDispText)) curView.Vp.Children.Remove(curView.VisualSupportsBlockDispText);
            if (curView.Vp.Children.Contains(curView.VisualSupportsBlockRotText)) curView.Vp.Children.Remove(curView.VisualSupportsBlockRotText);
            if (curView.Vp.Children.Contains(curView.VisualSupportsArrowsDisplacements)) curView.Vp.Children.Remove(curView.VisualSupportsArrowsDisplacements);
            if (curView.Vp.Children.Contains(curView.VisualSupportsBlockDispTextDisplacements)) curView.Vp.Children.Remove(curView.VisualSupportsBlockDispTextDisplacements);
            if (curView.Vp.Children.Contains(curView.VisualSupportsBlockRotTextDisplacements)) curView.Vp.Children.Remove(curView.VisualSupportsBlockRotTextDisplacements);

            // The arrows container is only emptied here, not set to null; if supports are redrawn
            // it is replaced by a new instance below anyway.
            curView.VisualSupportsArrows?.Children.Clear();

            // Each text group is emptied of its text models and children, then set to null, so a
            // later pass that does not redraw leaves no stale reference in curView.
            if (curView.VisualSupportsBlockDispText != null)
            {
                curView.VisualSupportsBlockDispText.ClearTextModels();
                curView.VisualSupportsBlockDispText.Children.Clear();
                curView.VisualSupportsBlockDispText = null;
            }

            if (curView.VisualSupportsBlockRotText != null)
            {
                curView.VisualSupportsBlockRotText.ClearTextModels();
                curView.VisualSupportsBlockRotText.Children.Clear();
                curView.VisualSupportsBlockRotText = null;
            }

            curView.VisualSupportsArrowsDisplacements?.Children.Clear();

            if (curView.VisualSupportsBlockDispTextDisplacements != null)
            {
                curView.VisualSupportsBlockDispTextDisplacements.ClearTextModels();
                curView.VisualSupportsBlockDispTextDisplacements.Children.Clear();
                curView.VisualSupportsBlockDispTextDisplacements = null;
            }

            if (curView.VisualSupportsBlockRotTextDisplacements != null)
            {
                curView.VisualSupportsBlockRotTextDisplacements.ClearTextModels();
                curView.VisualSupportsBlockRotTextDisplacements.Children.Clear();
                curView.VisualSupportsBlockRotTextDisplacements = null;
            }

            // Support visuals come back only when the Supports toggle is on and at least one
            // fixation exists; otherwise the removals above leave the view and legend without any
            // support items.
            if (Supports)
            {
                if (Fixations.Count > 0)
                {
                    if (!LegendModelItemsPlotted.Children.Contains(_legendSupportPlot)) LegendModelItemsPlotted.Children.Add(_legendSupportPlot);

                    // The undeformed pass passes false as the displaced flag and forwards
                    // DrawDisp, so GenSupports knows whether a displaced overlay will be drawn
                    // alongside it.
                    if (DrawInit)
                    {
                        curView.VisualSupportsArrows = new System.Windows.Media.Media3D.ModelVisual3D();
                        curView.VisualSupportsBlockRotText = new TextGroupVisual3D();
                        curView.VisualSupportsBlockDispText = new TextGroupVisual3D();
                        // The arrows container is passed by ref, so GenSupports receives the fresh
                        // instance created just above; the two text groups are out arguments, so
                        // GenSupports must assign them itself before returning.
                        GenSupports(ref curView.VisualSupportsArrows, out curView.VisualSupportsBlockRotText, out curView.VisualSupportsBlockDispText, false, DrawDisp);
                        // The three visuals are attached only after GenSupports has returned, so
                        // the viewport never shows a partly built overlay.
                        curView.Vp.Children.Add(curView.VisualSupportsArrows);
                        curView.Vp.Children.Add(curView.VisualSupportsBlockRotText);
                        curView.Vp.Children.Add(curView.VisualSupportsBlockDispText);
                    }

                    // The displaced overlay needs both analysis results and DrawDisp; it is
                    // generated with the displaced flag true and false in place of DrawDisp, and
                    // goes into a separate set of curView fields so both overlays can be visible
                    // together.
                    if (modelWithResults && DrawDisp)
                    {
                        curView.VisualSupportsArrowsDisplacements = new System.Windows.Media.Media3D.ModelVisual3D();
                        curView.VisualSupportsBlockRotTextDisplacements = new TextGroupVisual3D();
                        curView.VisualSupportsBlockDispTextDisplacements = new TextGroupVisual3D();
                        GenSupports(ref curView.VisualSupportsArrowsDisplacements, out curView.VisualSupportsBlockRotTextDisplacements,
                            out curView.VisualSupportsBlockDispTextDisplacements, true, false);
                        curView.Vp.Children.Add(curView.VisualSupportsArrowsDisplacements);
                        curView.Vp.Children.Add(curView.VisualSupportsBlockRotTextDisplacements);
                        curView.Vp.Children.Add(curView.VisualSupportsBlockDispTextDisplacements);
                    }
                }

            }
            // The legend font is reapplied after the legend has possibly gained or lost entries,
            // so any newly added entry picks up the current font settings.
            ApplyFontToLegend();
            if (ShowWait) wm?.EndWaiting();
            IsEnabled = true;
        }

        /// <summary>
        /// Views are numbered from 1: with TotNbViews = 3 the loop loads view 1, rebuilds it and
        /// saves it back, then does the same for views 2 and 3. Finally SetView(curViewIdx) makes
        /// the active view current again. When IsLocked is set, only the active view is rebuilt and
        /// saved.
        /// </summary>
        private void UpdateReactions()
        {
            if (!formActive || !IsWindowLoaded) return;
            if (!IsLocked)
            {
                for (var i = 0; i < TotNbViews; i++)
                {
                    // SetView must come before the rebuild so that curView points at view i + 1,
                    // and SaveView must follow it, or the rebuilt visuals would not be kept for
                    // that view.
                    SetView(i + 1);
                    SgUpdateReactions();
                    SaveView(i + 1);
                }
                SetView(curViewIdx);
            }
            else
            {
                SgUpdateReactions();
                SaveView(curViewIdx);
            }
        }

        /// <summary>
        /// Rebuilds reaction arrows and their value labels for curView, for the undeformed and/or
        /// displaced model, and shows the reaction legend entries to match.
        /// </summary>
        private void SgUpdateReactions()
        {
            if (!formActive) return;
            var wm = ShowWait ? new WaitManager() : null;
            IsEnabled = false;

            // Reactions is derived anew on each call: it is false only when all four of the X, Y,
            // Z and Net menus are unchecked, and true if any one of them is checked.
            if (ReactionsXMenu.IsChecked == false && ReactionsYMenu.IsChecked == false &&
                ReactionsZMenu.IsChecked == false && ReactionsNetMenu.IsChecked == false) Reactions = false;
            else Reactions = true;

            if (LegendModelItemsPlotted.Children.Contains(_legendReactionsPlot)) LegendModelItemsPlotted.Children.Remove(_legendReactionsPlot);
            if (LegendResults.Children.Contains(_spReactionsValues)) LegendResults.Children.Remove(_spReactionsValues);
            if (curView.Vp.Children.Contains(curView.VisualReactions)) curView.Vp.Children.Remove(curView.VisualReactions);
            if (curView.Vp.Children.Contains(curView.VisualReactionsValues)) curView.Vp.Children.Remove(curView.VisualReactionsValues);
            if (curView.Vp.Children.Contains(curView.VisualReactionsDisp)) curView.Vp.Children.Remove(curView.VisualReactionsDisp);
            if (curView.Vp.Children.Contains(curView.VisualReactionsDispValues)) curView.Vp.Children.Remove(curView.VisualReactionsDispValues);

            // Unlike the support arrows, the reaction visuals are set to null after clearing,
            // because GenReactions assigns fresh instances through its out parameters.
            curView.VisualReactions?.Children.Clear();
            curView.VisualReactions = null;

            // Value visuals have both their children and their Content cleared before the
            // reference is dropped.
            if (curView.VisualReactionsValues != null)
            {
                curView.VisualReactionsValues.Children.Clear();
                curView.VisualReactionsValues.Content = null;
            }
            curView.VisualReactionsValues = null;

            curView.VisualReactionsDisp?.Children.Clear();
            curView.VisualReactionsDisp = null;

            if (curView.VisualReactionsDispValues != null)
            {
                curView.VisualReactionsDispValues.Children.Clear();
                curView.VisualReactionsDispValues.Content = null;
            }
            curView.VisualReactionsDispValues = null;

            if (Reactions)
            {
                if (ShowWait) wm?.ShowMessage("Generating Visual for Reactions");
                // The flag starts false and is passed by ref to both GenReactions calls, so the
                // values legend appears if either the undeformed or the displaced pass reports a
                // constrained degree of freedom.
                var hasAtLeastOneConstrainedDOF = false;
                if (DrawInit)
                {
                    // The four menu states choose which reaction components GenReactions draws;
                    // the fifth argument, false, marks the undeformed pass.
                    GenReactions(ReactionsXMenu.IsChecked, ReactionsYMenu.IsChecked, ReactionsZMenu.IsChecked, ReactionsNetMenu.IsChecked, false, out curView.VisualReactions, out curView.VisualReactionsValues,
                    ref hasAtLeastOneConstrainedDOF);
                    curView.Vp.Children.Add(curView.VisualReactions);
                    curView.Vp.Children.Add(curView.VisualReactionsValues);
                }

                // As with supports, the displaced pass needs both analysis results and DrawDisp,
                // and it writes to the separate Disp fields.
                if (modelWithResults && DrawDisp)
                {
                    GenReactions(ReactionsXMenu.IsChecked, ReactionsYMenu.IsChecked, ReactionsZMenu.IsChecked, ReactionsNetMenu.IsChecked, true, out curView.VisualReactionsDisp, out curView.VisualReactionsDispValues,
                        ref hasAtLeastOneConstrainedDOF);
                    curView.Vp.Children.Add(curView.VisualReactionsDisp);
                    curView.Vp.Children.Add(curView.VisualReactionsDispValues);
                }
                // The values legend depends on the shared flag, while the plot legend entry below
                // is added whenever Reactions is on, even if no constrained degree of freedom was
                // found.
                if (hasAtLeastOneConstrainedDOF)
                    if (!LegendResults.Children.Contains(_spReactionsValues)) LegendResults.Children.Add(_spReactionsValues);
                if (!LegendModelItemsPlotted.Children.Contains(_legendReactionsPlot)) LegendModelItemsPlotted.Children.Add(_legendReactionsPlot);
            }
            ApplyFontToLegend();
            if (ShowWait) wm?.EndWaiting();
            IsEnabled = true;
        }

        /// <summary>
        /// Same per-view wrapper as UpdateReactions, driving SgUpdatePonctualLoads for every view
        /// or, when IsLocked, only for the active one.
        /// </summary>
        private void UpdatePonctualLoads()
        {
            if (!formActive || !IsWindowLoaded) return;
            if (!IsLocked)
            {
                for (var i = 0; i < TotNbViews; i++)
                {
                    SetView(i + 1);
                    SgUpdatePonctualLoads();
                    SaveView(i + 1);
                }
                SetView(curViewIdx);
            }
            else
            {
                SgUpdatePonctualLoads();
                SaveView(curViewIdx);
            }
        }

        /// <summary>
        /// Rebuilds force and moment arrows with value labels for the point loads of the current
        /// load function, for the undeformed and/or displaced model.
        /// </summary>
        private void SgUpdatePonctualLoads()
        {
            if (!formActive) return;
            // PonctualLoads is reset first and set true only when at least one of the seven load
            // menus is checked, _curFunction is non-empty and LoadVectorsNodeload has an entry for
            // it.
            PonctualLoads = false;
            var wm = ShowWait ? new WaitManager() : null;

            IsEnabled = false;

            if (LoadsXMenu.IsChecked || LoadsYMenu.IsChecked ||
                LoadsZMenu.IsChecked || LoadsMXMenu.IsChecked ||
                LoadsMYMenu.IsChecked || LoadsMZMenu.IsChecked ||
                LoadsNetMenu.IsChecked)
            {
                if (!string.IsNullOrEmpty(_curFunction))
                {
                    // TryGetValue writes NodeLoads on every call, setting it to its default on a
                    // miss. For example, with LoadsXMenu checked and _curFunction "F1" absent from
                    // the dictionary, NodeLoads is overwritten and PonctualLoads stays false.
                    if (LoadVectorsNodeload.TryGetValue(_curFunction, out NodeLoads)) PonctualLoads = true;
                }
            }

            // Force and moment visuals (the M fields) are handled separately, each with value
            // labels and each with undeformed and displaced variants, giving eight viewport items
            // plus two legend items to detach.
            if (LegendModelItemsPlotted.Children.Contains(_legendLoadsPlot)) LegendModelItemsPlotted.Children.Remove(_legendLoadsPlot);
            if (LegendResults.Children.Contains(_spPonctLoadsValues)) LegendResults.Children.Remove(_spPonctLoadsValues);
            if (curView.Vp.Children.Contains(curView.VisualLoads)) curView.Vp.Children.Remove(curView.VisualLoads);
            if (curView.Vp.Children.Contains(curView.VisualLoadsValues)) curView.Vp.Children.Remove(curView.VisualLoadsValues);
            if (curView.Vp.Children.Contains(curView.VisualLoadsDisp)) curView.Vp.Children.Remove(curView.VisualLoadsDisp);
            if (curView.Vp.Children.Contains(curView.VisualLoadsDispValues)) curView.Vp.Children.Remove(curView.VisualLoadsDispValues);
            if (curView.Vp.Children.Contains(curView.VisualMLoads)) curView.Vp.Children.Remove(curView.VisualMLoads);
            if (curView.Vp.Children.Contains(curView.VisualMLoadsValues)) curView.Vp.Children.Remove(curView.VisualMLoadsValues);
            if (curView.Vp.Children.Contains(curView.VisualMLoadsDisp)) curView.Vp.Children.Remove(curView.VisualMLoadsDisp);
            if (curView.Vp.Children.Contains(curView.VisualMLoadsDispValues)) curView.Vp.Children.Remove(curView.VisualMLoadsDispValues);

            // Each visual is cleared and then set to null, and the value visuals also drop their
            // Content, so the GenPonctLoad calls below start from null out fields.
            curView.VisualLoads?.Children.Clear();
            curView.VisualLoads = null;

            if (curView.VisualLoadsValues != null)
            {
                curView.VisualLoadsValues.Children.Clear();
                curView.VisualLoadsValues.Content = null;
            }

            curView.VisualLoadsValues = null;

            curView.VisualLoadsDisp?.Children.Clear();
            curView.VisualLoadsDisp = null;

            if (curView.VisualLoadsDispValues != null)
            {
                curView.VisualLoadsDispValues.Children.Clear();
                curView.VisualLoadsDispValues.Content = null;
            }
            curView.VisualLoadsDispValues = null;

            curView.VisualMLoads?.Children.Clear();
            curView.VisualMLoads = null;

            if (curView.VisualMLoadsValues != null)
            {
                curView.VisualMLoadsValues.Children.Clear();
                curView.VisualMLoadsValues.Content = null;
            }
            curView.VisualMLoadsValues = null;

            curView.VisualMLoadsDisp?.Children.Clear();
            curView.VisualMLoadsDisp = null;

            if (curView.VisualMLoadsDispValues != null)
            {
                curView.VisualMLoadsDispValues.Children.Clear();
                curView.VisualMLoadsDispValues.Content = null;
            }
            curView.VisualMLoadsDispValues = null;

            if (PonctualLoads)
            {
                if (ShowWait) wm?.ShowMessage("Generating Visual for Ponctual Loads");

                // The flag is shared by ref between both GenPonctLoad calls, so the values legend
                // shows if either pass reports a load.
                var hasAtLeastOneLoad = false;
                if (DrawInit)
                {
                    // The seven menu states choose the components to draw; false marks the
                    // undeformed pass and DrawDisp is forwarded, and the four out fields receive
                    // force arrows, force values, moment arrows and moment values.
                    GenPonctLoad(LoadsXMenu.IsChecked, LoadsYMenu.IsChecked, LoadsZMenu.IsChecked,
                        LoadsMXMenu.IsChecked, LoadsMYMenu.IsChecked, LoadsMZMenu.IsChecked, LoadsNetMenu.IsChecked, false, DrawDisp, out curView.VisualLoads,
                        out curView.VisualLoadsValues, out curView.VisualMLoads, out curView.VisualMLoadsValues, ref hasAtLeastOneLoad);
                    curView.Vp.Children.Add(curView.VisualLoads);
                    curView.Vp.Children.Add(curView.VisualLoadsValues);
                    curView.Vp.Children.Add(curView.VisualMLoads);
                    curView.Vp.Children.Add(curView.VisualMLoadsValues);
                }

                // Here the displaced pass depends on DrawDisp alone; modelWithResults is not
                // checked, unlike in the support and reaction rebuilds.
                if (DrawDisp)
                {
                    GenPonctLoad(LoadsXMenu.IsChecked, LoadsYMenu.IsChecked, LoadsZMenu.IsChecked,
                        LoadsMXMenu.IsChecked, LoadsMYMenu.IsChecked, LoadsMZMenu.IsChecked, LoadsNetMenu.IsChecked, true, false, out curView.VisualLoadsDisp,
                        out curView.VisualLoadsDispValues, out curView.VisualMLoadsDisp, out curView.VisualMLoadsDispValues, ref hasAtLeastOneLoad);
                    curView.Vp.Children.Add(curView.VisualLoadsDisp);
                    curView.Vp.Children.Add(curView.VisualLoadsDispValues);
                    curView.Vp.Children.Add(curView.VisualMLoadsDisp);
                    curView.Vp.Children.Add(curView.VisualMLoadsDispValues);
                }

                // The entry was removed above, so the title is normally rebuilt on each pass. It
                // reflects the current function with surrounding spaces trimmed: a function named
                // " DEAD " yields "LOADS PLOT(DEAD)".
                if (!LegendModelItemsPlotted.Children.Contains(_legendLoadsPlot))
                {
                    _legendLoadsPlot.Text = "LOADS PLOT(" + _curFunction.Trim() + ")";
                    LegendModelItemsPlotted.Children.Add(_legendLoadsPlot);
                }
                if (hasAtLeastOneLoad)
                    if (!LegendResults.Children.Contains(_spPonctLoadsValues)) LegendResults.Children.Add(_spPonctLoadsValues);
            }

            ApplyFontToLegend();
            if (ShowWait) wm?.EndWaiting();
            IsEnabled = true;
        }

        /// <summary>
        /// Same per-view wrapper pattern, driving SgUpdateDistributedLoads across all views or,
        /// when IsLocked, only the active one.
        /// </summary>
        private void UpdateDistributedLoads()
        {
            if (!formActive || !IsWindowLoaded) return;
            if (!IsLocked)
            {
                for (var i = 0; i < TotNbViews; i++)
                {
                    SetView(i + 1);
                    SgUpdateDistributedLoads();
                    SaveView(i + 1);
                }
                SetView(curViewIdx);
            }
            else
            {
                SgUpdateDistributedLoads();
                SaveView(curViewIdx);
            }
        }

        /// <summary>
        /// Rebuilds linear and surface load visuals with value labels, for the undeformed and/or
        /// displaced model.
        /// </summary>
        private void SgUpdateDistributedLoads()
        {
            if (!formActive) return;
            DistributedLoads = false;
            var wm = ShowWait ? new WaitManager() : null;
            IsEnabled = false;


            // DistributedLoads follows the single DistributedLoadsMenu check; unlike point loads,
            // no function lookup gates it here.
            if (DistributedLoadsMenu.IsChecked) DistributedLoads = true;

            // Three legend items and eight viewport visuals are detached, covering linear and
            // surface loads, each with undeformed and displaced variants and value labels.
            if (LegendModelItemsPlotted.Children.Contains(_legendDistributedLoadsPlot)) LegendModelItemsPlotted.Children.Remove(_legendDistributedLoadsPlot);
            if (LegendResults.Children.Contains(_spDistLoadsValues)) LegendResults.Children.Remove(_spDistLoadsValues);
            if (LegendResults.Children.Contains(_spSurfLoadsValues)) LegendResults.Children.Remove(_spSurfLoadsValues);
            if (curView.Vp.Children.Contains(curView.VisualLinearLoads)) curView.Vp.Children.Remove(curView.VisualLinearLoads);
            if (curView.Vp.Children.Contains(curView.VisualLinearLoadsValues)) curView.Vp.Children.Remove(curView.VisualLinearLoadsValues);
            if (curView.Vp.Children.Contains(curView.VisualLinearLoadsDisp)) curView.Vp.Children.Remove(curView.VisualLinearLoadsDisp);
            if (curView.Vp.Children.Contains(curView.VisualLinearLoadsDispValues)) curView.Vp.Children.Remove(curView.VisualLinearLoadsDispValues);
            if (curView.Vp.Children.Contains(curView.VisualSurfaceLoads)) curView.Vp.Children.Remove(curView.VisualSurfaceLoads);
            if (curView.Vp.Children.Contains(curView.VisualSurfaceLoadsValues)) curView.Vp.Children.Remove(curView.VisualSurfaceLoadsValues);
            if (curView.Vp.Children.Contains(curView.VisualSurfaceLoadsDisp)) curView.Vp.Children.Remove(curView.VisualSurfaceLoadsDisp);
            if (curView.Vp.Children.Contains(curView.VisualSurfaceLoadsDispValues)) curView.Vp.Children.Remove(curView.VisualSurfaceLoadsDispValues);

            curView.VisualLinearLoads?.Children.Clear();
            curView.VisualLinearLoads = null;

            if (curView.VisualLinearLoadsValues != null)
            {
                curView.VisualLinearLoadsValues.Children.Clear();
                curView.VisualLinearLoadsValues.Content = null;
            }
            curView.VisualLinearLoadsValues = null;

            curView.VisualLinearLoadsDisp?.Children.Clear();
            curView.VisualLinearLoadsDisp = null;

            if (curView.VisualLinearLoadsDispValues != null)
            {
                curView.VisualLinearLoadsDispValues.Children.Clear();
                curView.VisualLinearLoadsDispValues.Content = null;
            }
            curView.VisualLinearLoadsDispValues = null;

            curView.VisualSurfaceLoads?.Children.Clear();
            curView.VisualSurfaceLoads = null;

            if (curView.VisualSurfaceLoadsValues != null)
            {
                curView.VisualSurfaceLoadsValues.Children.Clear();
                curView.VisualSurfaceLoadsValues.Content = null;
            }
            curView.VisualSurfaceLoadsValues = null;

            curView.VisualSurfaceLoadsDisp?.Children.Clear();
            curView.VisualSurfaceLoadsDisp = null;

            if (curView.VisualSurfaceLoadsDispValues != null)
            {
                curView.VisualSurfaceLoadsDispValues.Children.Clear();
                curView.VisualSurfaceLoadsDispValues.Content = null;
            }
            curView.VisualSurfaceLoadsDispValues = null;

            if (DistributedLoads)
            {
                if (ShowWait) wm?.ShowMessage("Generating Visual for Distributed Loads");

                // Linear and surface loads keep separate flags, and each flag is shared by ref
                // between its undeformed and displaced calls, so each values legend depends only
                // on its own kind of load.
                var hasAtLeastOneLinearLoad = false;
                var hasAtLeastOneSurfLoad = false;
                // Within each pass, linear loads are generated and attached before surface loads,
                // and each pair is attached right after its Gen call returns.
                if (DrawInit)
                {
                    GenLinearLoads(false, DrawDisp, out curView.VisualLinearLoads, out curView.VisualLinearLoadsValues, ref hasAtLeastOneLinearLoad);
                    curView.Vp.Children.Add(curView.VisualLinearLoads);
                    curView.Vp.Children.Add(curView.VisualLinearLoadsValues);
                    GenSurfLoads(false, DrawDisp, out curView.VisualSurfaceLoads, out curView.VisualSurfaceLoadsValues, ref hasAtLeastOneSurfLoad);
                    curView.Vp.Children.Add(curView.VisualSurfaceLoads);
                    curView.Vp.Children.Add(curView.VisualSurfaceLoadsValues);
                }
                // As with point loads, the displaced pass is gated by DrawDisp only, and it passes
                // true as the displaced flag and false in place of DrawDisp.
                if (DrawDisp)
                {
                    GenLinearLoads(true, false, out curView.VisualLinearLoadsDisp, out curView.VisualLinearLoadsDispValues, ref hasAtLeastOneLinearLoad);
                    curView.Vp.Children.Add(curView.VisualLinearLoadsDisp);
                    curView.Vp.Children.Add(curView.VisualLinearLoadsDispValues);
                    GenSurfLoads(true, false, out curView.VisualSurfaceLoadsDisp, out curView.VisualSurfaceLoadsDispValues, ref hasAtLeastOneSurfLoad);
                    curView.Vp.Children.Add(curView.VisualSurfaceLoadsDisp);
                    curView.Vp.Children.Add(curView.VisualSurfaceLoadsDispValues);
                }

                if (!LegendModelItemsPlotted.Children.Contains(_legendDistributedLoadsPlot))
                {
                    // The title uses _curDistrFunction rather than the point-load function name,
                    // trimmed in the same way.
                    _legendDistributedLoadsPlot.Text = "DISTRIBUTED LOADS PLOT(" + _curDistrFunction.Trim() + ")";
                    LegendModelItemsPlotted.Children.Add(_legendDistributedLoadsPlot);
                }
                // The two values legends are added independently, so a view with linear loads but
                // no surface loads shows only the linear values legend.
                if (hasAtLeastOneLinearLoad)
                    if (!LegendResults.Children.Contains(_spDistLoadsValues)) LegendResults.Children.Add(_spDistLoadsValues);
                if (hasAtLeastOneSurfLoad)
                    if (!LegendResults.Children.Contains(_spSurfLoadsValues)) LegendResults.Children.Add(_spSurfLoadsValues);
            }

            ApplyFontToLegend();
            if (ShowWait) wm?.EndWaiting();
            IsEnabled = true;
        }

        /// <summary>
        /// Same per-view wrapper pattern, here driving SgUpdateTrapGlobalLoads across all views or
        /// only the active one when IsLocked.
        /// </summary>
        private void UpdateTrapGlobalLoads()
        {
            if (!formActive || !IsWindowLoaded) return;
            if (!IsLocked)
            {
                for (var i = 0; i < TotNbViews; i++)
                {
                    SetView(i + 1);
                    SgUpdateTrapGlobalLoads();
                    SaveView(i + 1);
                }
                SetView(curViewIdx);
            }
            else
            {
                SgUpdateTrapGlobalLoads();
                SaveView(curViewIdx);
            }
        }
        #endregion View3D
    }
}
