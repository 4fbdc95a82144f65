using Diamond.Common;
using Diamond.Common.Entities;
using Diamond.Library;
using HelixToolkit.Wpf;
using Microsoft.Win32;
using OxyPlot;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Diamond
{
    /// <summary>
    /// MainWindow
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Rebuilds the warping visual and its legend entries for whichever view curView holds at
        /// the moment; nothing here loops over views. The old visual is detached and emptied first,
        /// so when Warping is off the view ends with no warping visual and no warping legend
        /// entries.
        /// </summary>
        private void SgUpdateWarping()
        {
            if (!formActive) return;

            // The WaitManager exists only when ShowWait is true, and every later use goes through
            // a ShowWait check and the null-conditional operator, so a null wt is never
            // dereferenced.
            var wt = ShowWait ? new WaitManager() : null;
            IsEnabled = false;

            // Each Contains-then-Remove here, and each Contains-then-Add below, keeps every legend
            // element in its panel at most once, however many times the update is repeated.
            if (LegendModelItemsPlotted.Children.Contains(_legendWarpingPlot))
                LegendModelItemsPlotted.Children.Remove(_legendWarpingPlot);
            if (LegendResults.Children.Contains(_spWarp))
                LegendResults.Children.Remove(_spWarp);
            if (curView.Vp.Children.Contains(curView.VisualWarping))
                curView.Vp.Children.Remove(curView.VisualWarping);

            // The same ModelVisual3D instance is reused, so its content and children are cleared
            // to stop GenWarping from adding to the previous geometry.
            curView.VisualWarping.Content = null;
            curView.VisualWarping.Children.Clear();

            if (ShowWait) wt?.ShowMessage("Generating Visual for Warping");

            if (Warping)
            {
                // GenWarping takes the field by ref and so may replace it; the Add below uses the
                // field after the call, which attaches whatever object GenWarping left there.
                GenWarping(ref curView.VisualWarping);
                if (!LegendModelItemsPlotted.Children.Contains(_legendWarpingPlot))
                    LegendModelItemsPlotted.Children.Add(_legendWarpingPlot);
                if (!LegendResults.Children.Contains(_spWarp))
                    LegendResults.Children.Add(_spWarp);
                curView.Vp.Children.Add(curView.VisualWarping);
            }

            // Runs whether or not warping is on, after the legend panels have changed.
            ApplyFontToLegend();

            if (ShowWait) wt?.EndWaiting();
            IsEnabled = true;
        }

        /// <summary>
        /// With IsLocked false and, say, TotNbViews = 3, the calls run SetView(1), Sg(0),
        /// SaveView(1), then SetView(2), Sg(1), SaveView(2), then SetView(3), Sg(2), SaveView(3),
        /// and end with SetView(curViewIdx) to bring back the view the user had. With IsLocked true
        /// only the current view is updated.
        /// </summary>
        private void UpdateBSAllTemperatures()
        {
            if (!formActive || !IsWindowLoaded) return;

            if (!IsLocked)
            {
                for (int idxv = 0; idxv < TotNbViews; idxv++)
                {
                    // The Sg method works on curView, so it must run between a SetView and a
                    // SaveView that use the same view number.
                    SetView(idxv + 1);
                    SgUpdateBSAllTemperatures(idxv);
                    SaveView(idxv + 1);
                }

                // The loop leaves curView holding the last view, so the user's view is loaded
                // again here.
                SetView(curViewIdx);
            }
            else
            {
                // curViewIdx is 1-based: the array index is curViewIdx - 1, while SaveView takes
                // curViewIdx as it is.
                SgUpdateBSAllTemperatures(curViewIdx - 1);
                SaveView(curViewIdx);
            }
        }

        /// <summary>
        /// Makes three calls, but SgUpdateBSTemperatures returns at once unless
        /// StoreCurrentBSTemp[idx] equals its message. For example, if the stored string is
        /// "Generating Max Beam-Shell Temperatures", the min and mean calls return at once, and
        /// only the max call runs, with MaxTemperaturesBSButtonMenu.IsChecked deciding whether the
        /// visuals are built or cleared.
        /// </summary>
        private void SgUpdateBSAllTemperatures(int idx)
        {
            if (!formActive) return;
            SgUpdateBSTemperatures("Generating Min Beam-Shell Temperatures", MinTemperaturesBSButtonMenu.IsChecked, idx, "min");
            SgUpdateBSTemperatures("Generating Max Beam-Shell Temperatures", MaxTemperaturesBSButtonMenu.IsChecked, idx, "max");
            SgUpdateBSTemperatures("Generating Mean Beam-Shell Temperatures", MeanTemperaturesBSButtonMenu.IsChecked, idx, "mean");
        }

        /// <summary>
        /// Records the active temperature message for each view under the same locked/unlocked rule
        /// as the updates. It must be called with the exact message string before the temperature
        /// update, or the equality check in SgUpdateBSTemperatures makes that update do nothing.
        /// </summary>
        private void StoreStringBSTemp(string str0)
        {
            if (!formActive || !IsWindowLoaded) return;
            if (!IsLocked)
            {
                for (int idxv = 0; idxv < TotNbViews; idxv++)
                {
                    SetView(idxv + 1);
                    StoreCurrentBSTemp[idxv] = str0;
                    SaveView(idxv + 1);
                }

                SetView(curViewIdx);
            }
            else
            {
                StoreCurrentBSTemp[curViewIdx - 1] = str0;
                SaveView(curViewIdx);
            }
        }

        /// <summary>
        /// Updates a single temperature statistic, typstat being "min", "max" or "mean", across the
        /// views, using the same locked/unlocked rule as UpdateBSAllTemperatures.
        /// </summary>
        private void UpdateBSTemperatures(string infomsg, bool ischeck, string typstat)
        {
            if (!formActive || !IsWindowLoaded) return;

            if (!IsLocked)
            {
                for (int idxv = 0; idxv < TotNbViews; idxv++)
                {
                    SetView(idxv + 1);
                    SgUpdateBSTemperatures(infomsg, ischeck, idxv, typstat);
                    SaveView(idxv + 1);
                }

                SetView(curViewIdx);
            }
            else
            {
                SgUpdateBSTemperatures(infomsg, ischeck, curViewIdx - 1, typstat);
                SaveView(curViewIdx);
            }
        }

        /// <summary>
        /// Updates the Beam and Shell's Temperature Min, Max and Mean.
        /// </summary>
        private void SgUpdateBSTemperatures(string infomsg, bool ischeck, int idx, string typstat)
        {
            // Both visuals are created before the guards and are filled by GenSectionTemperatures
            // through ref parameters.
            var tempv1 = new ModelVisual3D();
            var tempv2 = new ModelVisual3D();

            // A viewport with zero actual width or height, as WPF reports before layout, is
            // skipped, and the stored visuals for this view are left as they are.
            if (curView.Vp.ActualWidth == 0 || curView.Vp.ActualHeight == 0) return;

            if (!formActive) return;
            // Only the statistic whose message was last stored for this view goes on; every other
            // call stops here without changing the window or the visuals.
            if (StoreCurrentBSTemp[idx] != infomsg) return;
            var wt = ShowWait ? new WaitManager() : null;
            IsEnabled = false;
            if (LegendModelItemsPlotted.Children.Contains(_legendTemperatureMinPlot))
                LegendModelItemsPlotted.Children.Remove(_legendTemperatureMinPlot);
            if (LegendModelItemsPlotted.Children.Contains(_legendTemperatureMaxPlot))
                LegendModelItemsPlotted.Children.Remove(_legendTemperatureMaxPlot);
            if (LegendModelItemsPlotted.Children.Contains(_legendTemperatureMeanPlot))
                LegendModelItemsPlotted.Children.Remove(_legendTemperatureMeanPlot);
            if (LegendResults.Children.Contains(_spTemp))
                LegendResults.Children.Remove(_spTemp);
            // StoreBSTempCol and StoreSSTempCol hold, for each view index, the two visuals last
            // added, which lets this call find and detach them from the viewport.
            if (curView.Vp.Children.Contains(StoreBSTempCol[idx]))
                curView.Vp.Children.Remove(StoreBSTempCol[idx]);
            if (curView.Vp.Children.Contains(StoreSSTempCol[idx]))
                curView.Vp.Children.Remove(StoreSSTempCol[idx]);
            if (ShowWait) wt?.ShowMessage(infomsg);

            // SwitchNodes(true) here and SwitchNodes(false) below bracket the generation whenever
            // SwitchDisp is checked; the two calls need to stay paired around it.
            if (SwitchDisp.IsChecked.HasValue && SwitchDisp.IsChecked.Value)
                SwitchNodes(true);
            if (ischeck)
            {
                // The first visual is recorded in StoreBSTempCol and the second in StoreSSTempCol,
                // so that the next update can remove both.
                GenSectionTemperatures(ref tempv1, ref tempv2, typstat);
                StoreBSTempCol[idx] = tempv1;
                StoreSSTempCol[idx] = tempv2;
                curView.Vp.Children.Add(tempv1);
                curView.Vp.Children.Add(tempv2);
                // A typstat other than "min", "mean" or "max" adds no per-statistic legend entry,
                // though the visuals and _spTemp are still added.
                switch (typstat)
                {
                    case "min":
                        if (!LegendModelItemsPlotted.Children.Contains(_legendTemperatureMinPlot))
                            LegendModelItemsPlotted.Children.Add(_legendTemperatureMinPlot);
                        break;
                    case "mean":
                        if (!LegendModelItemsPlotted.Children.Contains(_legendTemperatureMeanPlot))
                            LegendModelItemsPlotted.Children.Add(_legendTemperatureMeanPlot);
                        break;
                    case "max":
                        if (!LegendModelItemsPlotted.Children.Contains(_legendTemperatureMaxPlot))
                            LegendModelItemsPlotted.Children.Add(_legendTemperatureMaxPlot);
                        break;
                }

                if (!LegendResults.Children.Contains(_spTemp))
                    LegendResults.Children.Add(_spTemp);
            }
            else
            {
                // With the box unchecked the stored references are cleared; the visuals and legend
                // entries were already detached above.
                StoreBSTempCol[idx] = null;
                StoreSSTempCol[idx] = null;
            }
            if (SwitchDisp.IsChecked.HasValue && SwitchDisp.IsChecked.Value)
                SwitchNodes(false);
            ApplyFontToLegend();

            if (ShowWait) wt?.EndWaiting();
            IsEnabled = true;

        }
        /// <summary>
        /// Rebuilds the displacement colour visuals across the views, or only the current view when
        /// locked; the single-view method takes no index because it works only through curView.
        /// </summary>
        private void UpdateDisplacements()
        {
            if (!formActive || !IsWindowLoaded) return;

            if (!IsLocked)
            {
                for (int idxv = 0; idxv < TotNbViews; idxv++)
                {
                    SetView(idxv + 1);
                    SgUpdateDisplacements();
                    SaveView(idxv + 1);
                }

                SetView(curViewIdx);
            }
            else
            {
                SgUpdateDisplacements();
                SaveView(curViewIdx);
            }
        }

        /// <summary>
        /// Handles eight visuals: beams, shells, solids and trusses, each in an undisplaced set and
        /// a "Displaced" set. All eight are detached and emptied. The undisplaced set is
        /// regenerated when DrawInit and modelWithResults are both true, and the displaced set when
        /// modelWithResults, HasDisplacements and DrawDisp are all true. The Displacement flag does
        /// not affect generation; it decides only whether the visuals and the legend are attached.
        /// </summary>
        private void SgUpdateDisplacements()
        {
            if (!formActive) return;
            if (curView.Vp.ActualWidth == 0 || curView.Vp.ActualHeight == 0) return;

            var wt = ShowWait ? new WaitManager() : null;
            IsEnabled = false;
            if (LegendModelItemsPlotted.Children.Contains(_legendDisplacementPlot))
                LegendModelItemsPlotted.Children.Remove(_legendDisplacementPlot);
            if (LegendResults.Children.Contains(_spDisp))
                LegendResults.Children.Remove(_spDisp);
            if (curView.Vp.Children.Contains(curView.VisualBeamsDisplacementsColor))
                curView.Vp.Children.Remove(curView.VisualBeamsDisplacementsColor);
            if (curView.Vp.Children.Contains(curView.VisualShellsDisplacementsColor))
                curView.Vp.Children.Remove(curView.VisualShellsDisplacementsColor);
            if (curView.Vp.Children.Contains(curView.VisualSolidsDisplacementsColor))
                curView.Vp.Children.Remove(curView.VisualSolidsDisplacementsColor);
            if (curView.Vp.Children.Contains(curView.VisualTrussesDisplacementsColor))
                curView.Vp.Children.Remove(curView.VisualTrussesDisplacementsColor);
            if (curView.Vp.Children.Contains(curView.VisualBeamsDisplacementsColorDisplaced))
                curView.Vp.Children.Remove(curView.VisualBeamsDisplacementsColorDisplaced);
            if (curView.Vp.Children.Contains(curView.VisualShellsDisplacementsColorDisplaced))
                curView.Vp.Children.Remove(curView.VisualShellsDisplacementsColorDisplaced);
            if (curView.Vp.Children.Contains(curView.VisualSolidsDisplacementsColorDisplaced))
                curView.Vp.Children.Remove(curView.VisualSolidsDisplacementsColorDisplaced);
            if (curView.Vp.Children.Contains(curView.VisualTrussesDisplacementsColorDisplaced))
                curView.Vp.Children.Remove(curView.VisualTrussesDisplacementsColorDisplaced);

            // Each visual is emptied only if the field is not null, and the object is kept so that
            // GenDisplacements can receive it by ref.
            if (curView.VisualBeamsDisplacementsColor != null)
            {
                curView.VisualBeamsDisplacementsColor.Children.Clear();
                curView.VisualBeamsDisplacementsColor.Content = null;
            }
            if (curView.VisualShellsDisplacementsColor != null)
            {
                curView.VisualShellsDisplacementsColor.Children.Clear();
                curView.VisualShellsDisplacementsColor.Content = null;
            }
            if (curView.VisualSolidsDisplacementsColor != null)
            {
                curView.VisualSolidsDisplacementsColor.Children.Clear();
                curView.VisualSolidsDisplacementsColor.Content = null;
            }
            if (curView.VisualTrussesDisplacementsColor != null)
            {
                curView.VisualTrussesDisplacementsColor.Children.Clear();
                curView.VisualTrussesDisplacementsColor.Content = null;
            }
            if (curView.VisualBeamsDisplacementsColorDisplaced != null)
            {
                curView.VisualBeamsDisplacementsColorDisplaced.Children.Clear();
                curView.VisualBeamsDisplacementsColorDisplaced.Content = null;
            }

            if (curView.VisualShellsDisplacementsColorDisplaced != null)
            {
                curView.VisualShellsDisplacementsColorDisplaced.Children.Clear();
                curView.VisualShellsDisplacementsColorDisplaced.Content = null;
            }
            if (curView.VisualSolidsDisplacementsColorDisplaced != null)
            {
                curView.VisualSolidsDisplacementsColorDisplaced.Children.Clear();
                curView.VisualSolidsDisplacementsColorDisplaced.Content = null;
            }
            if (curView.VisualTrussesDisplacementsColorDisplaced != null)
            {
                curView.VisualTrussesDisplacementsColorDisplaced.Children.Clear();
                curView.VisualTrussesDisplacementsColorDisplaced.Content = null;
            }

            if (ShowWait) wt?.ShowMessage("Generating Visual for Displacements");

            // The last argument separates the two sets: false fills the undisplaced fields and
            // true fills the Displaced fields.
            if (DrawInit && modelWithResults)
                GenDisplacements(ref curView.VisualBeamsDisplacementsColor, ref curView.VisualShellsDisplacementsColor, ref curView.VisualSolidsDisplacementsColor, ref curView.VisualTrussesDisplacementsColor, false);

            if (modelWithResults && HasDisplacements && DrawDisp)
                GenDisplacements(ref curView.VisualBeamsDisplacementsColorDisplaced, ref curView.VisualShellsDisplacementsColorDisplaced, ref curView.VisualSolidsDisplacementsColorDisplaced, ref curView.VisualTrussesDisplacementsColorDisplaced, true);

            // For example, with Displacement, DrawInit and modelWithResults true but DrawDisp
            // false, only the non-null undisplaced visuals are attached, and the Displaced ones
            // stay empty and detached.
            if (Displacement)
            {
                if (!LegendModelItemsPlotted.Children.Contains(_legendDisplacementPlot))
                    LegendModelItemsPlotted.Children.Add(_legendDisplacementPlot);
                if (!LegendResults.Children.Contains(_spDisp))
                    LegendResults.Children.Add(_spDisp);

                if (DrawInit)
                {
                    if (curView.VisualBeamsDisplacementsColor != null)
                        curView.Vp.Children.Add(curView.VisualBeamsDisplacementsColor);
                    if (curView.VisualShellsDisplacementsColor != null)
                        curView.Vp.Children.Add(curView.VisualShellsDisplacementsColor);
                    if (curView.VisualSolidsDisplacementsColor != null)
                        curView.Vp.Children.Add(curView.VisualSolidsDisplacementsColor);
                    if (curView.VisualTrussesDisplacementsColor != null)
                        curView.Vp.Children.Add(curView.VisualTrussesDisplacementsColor);
                }

                // These repeat the condition used to generate the displaced set, so a displaced
                // visual is attached only when it was regenerated in this call.
                if (modelWithResults && HasDisplacements && DrawDisp && curView.VisualBeamsDisplacementsColorDisplaced != null)
                    curView.Vp.Children.Add(curView.VisualBeamsDisplacementsColorDisplaced);
                if (modelWithResults && HasDisplacements && DrawDisp && curView.VisualShellsDisplacementsColorDisplaced != null)
                    curView.Vp.Children.Add(curView.VisualShellsDisplacementsColorDisplaced);
                if (modelWithResults && HasDisplacements && DrawDisp && curView.VisualSolidsDisplacementsColorDisplaced != null)
                    curView.Vp.Children.Add(curView.VisualSolidsDisplacementsColorDisplaced);
                if (modelWithResults && HasDisplacements && DrawDisp && curView.VisualTrussesDisplacementsColorDisplaced != null)
                    curView.Vp.Children.Add(curView.VisualTrussesDisplacementsColorDisplaced);
            }
            ApplyFontToLegend();
            IsEnabled = true;

            if (ShowWait) wt?.EndWaiting();
        }

        /// <summary>
        /// Applies SgUpdateSectionContours to every view, or to the current one when locked,
        /// following the shared SetView/SaveView pattern.
        /// </summary>
        private void UpdateSectionContours()
        {
            if (!formActive || !IsWindowLoaded) return;

            if (!IsLocked)
            {
                for (int idxv = 0; idxv < TotNbViews; idxv++)
                {
                    SetView(idxv + 1);
                    SgUpdateSectionContours();
                    SaveView(idxv + 1);
                }

                SetView(curViewIdx);
            }
            else
            {
                SgUpdateSectionContours();
                SaveView(curViewIdx);
            }
        }

        /// <summary>
        /// Rebuilds the beam section contours (VisualSectionContours*) and the shell section
        /// contours (VisualSSectionContours*), each in an undisplaced and a displaced form; no
        /// legend entries are changed here.
        /// </summary>
        private void SgUpdateSectionContours()
        {
            if (!formActive) return;
            if (curView.Vp.ActualWidth == 0 || curView.Vp.ActualHeight == 0) return;

            var wt = ShowWait ? new WaitManager() : null;

            IsEnabled = false;
            if (curView.Vp.Children.Contains(curView.VisualSectionContours))
                curView.Vp.Children.Remove(curView.VisualSectionContours);
            if (curView.Vp.Children.Contains(curView.VisualSectionContoursDisplacements))
                curView.Vp.Children.Remove(curView.VisualSectionContoursDisplacements);
            if (curView.Vp.Children.Contains(curView.VisualSSectionContours))
                curView.Vp.Children.Remove(curView.VisualSSectionContours);
            if (curView.Vp.Children.Contains(curView.VisualSSectionContoursDisplacements))
                curView.Vp.Children.Remove(curView.VisualSSectionContoursDisplacements);

            // The null-conditional operator covers fields that have not been generated yet.
            curView.VisualSectionContours?.Children.Clear();

            curView.VisualSectionContoursDisplacements?.Children.Clear();
            curView.VisualSSectionContours?.Children.Clear();
            curView.VisualSSectionContoursDisplacements?.Children.Clear();

            // The "All" menu item switches on both the beam block and the shell block; each
            // specific item switches on only its own block.
            if (SectionsButtonMenuBeams.IsChecked || SectionsButtonMenuAll.IsChecked)
            {
                if (ShowWait) wt?.ShowMessage("Generating Visual for Beam Section Contours");
                if (DrawInit)
                {
                    // GenSectionContours assigns the field through out, so the visual added to the
                    // viewport is the new object. A first bool of false fills the undisplaced
                    // field and true fills the displaced one.
                    GenSectionContours(out curView.VisualSectionContours, false, false);
                    curView.Vp.Children.Add(curView.VisualSectionContours);
                }

                if (modelWithResults && DrawDisp)
                {
                    curView.VisualSectionContoursDisplacements = new ModelVisual3D();
                    GenSectionContours(out curView.VisualSectionContoursDisplacements, true, false);
                    curView.Vp.Children.Add(curView.VisualSectionContoursDisplacements);
                }
            }
            if (SectionsButtonMenuShells.IsChecked || SectionsButtonMenuAll.IsChecked)
            {
                if (ShowWait)
                    wt?.ShowMessage("Generating Visual for Shell Section Contours");
                if (DrawInit)
                {
                    // Follows the same pattern as the beams: the out parameter replaces the field,
                    // and the first bool chooses the undisplaced or displaced field.
                    GenSSectionContours(out curView.VisualSSectionContours, false, false);
                    curView.Vp.Children.Add(curView.VisualSSectionContours);
                }

                if (modelWithResults && DrawDisp)
                {
                    GenSSectionContours(out curView.VisualSSectionContoursDisplacements, true, false);
                    curView.Vp.Children.Add(curView.VisualSSectionContoursDisplacements);
                }
            }

            if (ShowWait) wt?.EndWaiting();
            IsEnabled = true;
        }

        /// <summary>
        /// Applies SgUpdateDispValues to every view, or to the current one when locked.
        /// </summary>
        private void UpdateDispValues()
        {
            if (!formActive || !IsWindowLoaded) return;

            if (!IsLocked)
            {
                for (int idxv = 0; idxv < TotNbViews; idxv++)
                {
                    SetView(idxv + 1);
                    SgUpdateDispValues();
                    SaveView(idxv + 1);
                }

                SetView(curViewIdx);
            }
            else
            {
                SgUpdateDispValues();
                SaveView(curViewIdx);
            }
        }

        /// <summary>
        /// Rebuilds the overlay of numeric displacement values. Its legend entry lives in
        /// LegendResultsPlotted rather than LegendModelItemsPlotted, and unlike the other Sg
        /// methods it does not check the viewport size.
        /// </summary>
        private void SgUpdateDispValues()
        {
            if (!formActive) return;
            var wt = ShowWait ? new WaitManager() : null;

            IsEnabled = false;
            if (LegendResultsPlotted.Children.Contains(_legendDispValuesPlot))
                LegendResultsPlotted.Children.Remove(_legendDispValuesPlot);
            if (LegendResults.Children.Contains(_spDispValues))
                LegendResults.Children.Remove(_spDispValues);
            if (curView.Vp.Children.Contains(curView.VisualDisplacementValues))
                curView.Vp.Children.Remove(curView.VisualDisplacementValues);

            // Text models and children are cleared before the field is set to null, so when
            // NbNodes is 0 the field stays null and nothing is attached.
            if (curView.VisualDisplacementValues != null)
            {
                curView.VisualDisplacementValues.ClearTextModels();
                curView.VisualDisplacementValues.Children.Clear();
            }
            curView.VisualDisplacementValues = null;

            if (NbNodes > 0)
            {
                // Update the overlay
                if (ShowWait) wt?.ShowMessage("Generating Visual for Displacement Values");
                bool found = false;
                // The X, Y and Z check boxes choose which components are generated, and DrawDisp
                // is passed on unchanged. GenDisplacementValues reports through found whether it
                // produced anything.
                curView.VisualDisplacementValues = GenDisplacementValues(DrawDisp, (bool)chDispX.IsChecked, (bool)chDispY.IsChecked, (bool)chDispZ.IsChecked, ref found);
                // The legend entries are added only when found is true, but the returned visual is
                // attached to the viewport in either case.
                if (found)
                {
                    if (!LegendResultsPlotted.Children.Contains(_legendDispValuesPlot))
                        LegendResultsPlotted.Children.Add(_legendDispValuesPlot);
                    if (!LegendResults.Children.Contains(_spDispValues))
                        LegendResults.Children.Add(_spDispValues);
                }

                curView.Vp.Children.Add(curView.VisualDisplacementValues);
            }

            ApplyFontToLegend();

            if (ShowWait) wt?.EndWaiting();
            IsEnabled = true;
        }

        /// <summary>
        /// Stores the stats value for the NGSSD in shells.
        /// </summary>
        private void StoreStringShellNGSSD(string str0)
        {
            // Plays the same role as StoreStringBSTemp for shell NGSSD: SgUpdateShellNGSSD goes on
            // only when StoreCurrentShellNGSSD[idx] equals its infomsg.
            if (!formActive || !IsWindowLoaded) return;
            if (!IsLocked)
            {
                for (int idxv = 0; idxv < TotNbViews; idxv++)
                {
                    SetView(idxv + 1);
                    StoreCurrentShellNGSSD[idxv] = str0;
                    SaveView(idxv + 1);
                }

                SetView(curViewIdx);
            }
            else
            {
                StoreCurrentShellNGSSD[curViewIdx - 1] = str0;
                SaveView(curViewIdx);
            }
        }

        /// <summary>
        /// Updates the NGSSDInShell visual
        /// </summary>
        private void UpdateShellNGSSD(TextBlock leg, string infomsg, bool ischeck, TypeOfNGSSD stressType)
        {
            // The caller's legend TextBlock and stress type are passed unchanged to each view's
            // update, together with that view's 0-based index.
            if (!formActive || !IsWindowLoaded) return;
            if (!IsLocked)
            {
                for (int idxv = 0; idxv < TotNbViews; idxv++)
                {
                    SetView(idxv + 1);
                    SgUpdateShellNGSSD(leg, infomsg, ischeck, stressType, idxv);
                    SaveView(idxv + 1);
                }

                SetView(curViewIdx);
            }
            else
            {
                SgUpdateShellNGSSD(leg, infomsg, ischeck, stressType, curViewIdx - 1);
                SaveView(curViewIdx);
            }
        }

        /// <summary>
        /// Same sequence as the temperature update, with a caller-supplied legend entry. When
        /// HaveSSDinShells is false, the old visual and legend entries are still detached, but
        /// nothing is regenerated and StoreShellNGSSDCol[idx] is left as it is.
        /// </summary>
        private void SgUpdateShellNGSSD(TextBlock leg, string infomsg, bool ischeck, TypeOfNGSSD stressType, int idx)
        {
            // Created before the guards; GenNGSSDInShells fills it through ref, and it is then
            // recorded in StoreShellNGSSDCol.
            var mainVisual = new ModelVisual3D();

            if (curView.Vp.ActualWidth == 0 || curView.Vp.ActualHeight == 0) return;
            if (!formActive) return;
            // Returns unless this call's message is the one StoreStringShellNGSSD last recorded
            // for the view.
            if (StoreCurrentShellNGSSD[idx] != infomsg) return;


            var wt = ShowWait ? new WaitManager() : null;

            IsEnabled = false;
            if (LegendResultsPlotted.Children.Contains(leg))
                LegendResultsPlotted.Children.Remove(leg);
            if (LegendResults.Children.Contains(_spNGSSDInShells))
                LegendResults.Children.Remove(_spNGSSDInShells);
            // The stored per-view visual is the one added by the previous update, so detaching it
            // here keeps at most one NGSSD visual per view in the viewport.
            if (curView.Vp.Children.Contains(StoreShellNGSSDCol[idx]))
                curView.Vp.Children.Remove(StoreShellNGSSDCol[idx]);

            if (ShowWait) wt?.ShowMessage(infomsg);
            if (HaveSSDinShells)
            {
                // As with temperatures, SwitchNodes(true) and SwitchNodes(false) bracket the
                // generation when SwitchDisp is checked.
                if (SwitchDisp.IsChecked != null && SwitchDisp.IsChecked.Value)
                    SwitchNodes(true);
                if (ischeck)
                {
                    GenNGSSDInShells(stressType, ref mainVisual);
                    StoreShellNGSSDCol[idx] = mainVisual;
                    curView.Vp.Children.Add(mainVisual);
                    if (!LegendResultsPlotted.Children.Contains(leg))
                        LegendResultsPlotted.Children.Add(leg);
                    if (!LegendResults.Children.Contains(_spNGSSDInShells))
                        LegendResults.Children.Add(_spNGSSDInShells);
                }
                else
                    StoreShellNGSSDCol[idx] = null;

                // Runs after either branch, so the legends are refreshed both when the visual is
                // built and when it is cleared.
                UpdateShellNGSSDLegends();

                if (SwitchDisp.IsChecked != null && SwitchDisp.IsChecked.Value)
                    SwitchNodes(false);
                ApplyFontToLegend();
            }
            if (ShowWait) wt?.EndWaiting();
            IsEnabled = true;
        }

        /// <summary>
        /// Stores the stats value for the beam stress.
        /// </summary>
        private void StoreStringBeamStress(string str0)
        {
            // Records the beam-stress message for each view in StoreCurrentBeamStress, using the
            // same locked/unlocked rule as the other StoreString methods.
            if (!formActive || !IsWindowLoaded) return;
            if (!IsLocked)
            {
                for (int idxv = 0; idxv < TotNbViews; idxv++)
                {
                    SetView(idxv + 1);
                    StoreCurrentBeamStress[idxv] = str0;
                    SaveView(idxv + 1);
                }

                SetView(curViewIdx);
            }
            else
            {
                StoreCurrentBeamStress[curViewIdx - 1] = str0;
                SaveView(curViewIdx);
            }
        }

        /// <summary>
        /// Updates the colors
        /// </summary>
        private void UpdateBeamStressesAndStiffness(TextBlock leg, string infomsg, bool ischeck, TypeOfStress stressType)
        {
            // Applies SgUpdateBeamStressesAndStiffness across the views, passing the legend,
            // message, check state, stress type and the 0-based view index.
            if (!formActive || !IsWindowLoaded) return;
            if (!IsLocked)
            {
                for (int idxv = 0; idxv < TotNbViews; idxv++)
                {
                    SetView(idxv + 1);
                    SgUpdateBeamStressesAndStiffness(leg, infomsg, ischeck, stressType, idxv);
                    SaveView(idxv + 1);
                }

                SetView(curViewIdx);
            }
            else
            {
                SgUpdateBeamStressesAndStiffness(leg, infomsg, ischeck, stressType, curViewIdx - 1);
                SaveView(curViewIdx);
            }
        }
    }
}
