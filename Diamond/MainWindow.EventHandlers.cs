/*
 * Handles the main window's toolbar and menu events for a model that carries mechanical or
 * temperature results. Each handler reads the state of the clicked toggle, button or menu item
 * into a window field or flag, clears any conflicting selections, and then calls one of the Update
 * methods to redraw the affected layer. Most handlers return early when no scenario is loaded
 * (TypeScenario is Scenario.None) or when formActive is false, so events raised while the window
 * is being filled do nothing. The times and sections combo boxes share the selected step index
 * with the temperature, displacement, stress and fiber option panels; those panels reset their
 * colour-scale ranges from that step before UpdateAll redraws.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Diamond.Common;
using Xceed.Wpf.Toolkit;

namespace Diamond;

public partial class MainWindow
{
    #region supports

    /// <summary>
    /// Copies the toggle into Supports. IsChecked is a nullable bool, so a null third state keeps
    /// the previous Supports value and only the redraw runs.
    /// </summary>
    private void supportsButton_Click(object sender, RoutedEventArgs e)
    {
        if (TypeScenario == Scenario.None) return;
        if (SupportsButton.IsChecked != null) Supports = SupportsButton.IsChecked.Value;
        UpdateSupports();
    }

    #endregion

    #region reactions

    /// <summary>
    /// Flips the all-axes item instead of calling UpdateReactions directly, so the handlers on its
    /// Checked and Unchecked events do the work for the new state.
    /// </summary>
    private void reactionsMainButton_Click(object sender, RoutedEventArgs e)
    { ReactionsXyzMenu.IsChecked = !ReactionsXyzMenu.IsChecked; }

    /// <summary>
    /// Checks every axis item at once. The per-axis handlers are detached first because each
    /// IsChecked change would otherwise raise its own Checked event and call UpdateReactions. With
    /// them detached, the single call below redraws once. Example: in 3D with all axes off, leaving
    /// them attached would give three extra redraws, one each for X, Y and Z.
    /// </summary>
    private void ReactionsXYZMenu_Checked(object sender, RoutedEventArgs e)
    {
        ReactionsXMenu.Checked -= ReactionsXMenu_Checked;
        ReactionsXMenu.Unchecked -= ReactionsXMenu_Unchecked;
        ReactionsYMenu.Checked -= ReactionsYMenu_Checked;
        ReactionsYMenu.Unchecked -= ReactionsYMenu_Unchecked;
        ReactionsXMenu.IsChecked = ReactionsYMenu.IsChecked = true;
        // Z is switched on only for 3D models. In 2D the Z item is only forced off and its
        // handlers stay attached, so if it was on, ReactionsZMenu_Unchecked runs as well.
        if (NDim == 3)
        {
            ReactionsZMenu.Checked -= ReactionsZMenu_Checked;
            ReactionsZMenu.Unchecked -= ReactionsZMenu_Unchecked;
            ReactionsZMenu.IsChecked = true;
        }
        else
        { ReactionsZMenu.IsChecked = false; }
        UpdateReactions();
        // Reattaching after UpdateReactions lets later clicks on a single axis redraw on their own
        // again. The Z handlers are reattached only in 3D, which matches the detach above.
        ReactionsXMenu.Checked += ReactionsXMenu_Checked;
        ReactionsXMenu.Unchecked += ReactionsXMenu_Unchecked;
        ReactionsYMenu.Checked += ReactionsYMenu_Checked;
        ReactionsYMenu.Unchecked += ReactionsYMenu_Unchecked;
        if (NDim == 3)
        {
            ReactionsZMenu.Checked += ReactionsZMenu_Checked;
            ReactionsZMenu.Unchecked += ReactionsZMenu_Unchecked;
        }
    }

    /// <summary>
    /// Mirror of the checked case: clears the axis items with their handlers detached, so
    /// UpdateReactions runs once. In 2D the Z item is not touched.
    /// </summary>
    private void ReactionsXYZMenu_Unchecked(object sender, RoutedEventArgs e)
    {
        ReactionsXMenu.Checked -= ReactionsXMenu_Checked;
        ReactionsXMenu.Unchecked -= ReactionsXMenu_Unchecked;
        ReactionsYMenu.Checked -= ReactionsYMenu_Checked;
        ReactionsYMenu.Unchecked -= ReactionsYMenu_Unchecked;
        ReactionsXMenu.IsChecked = ReactionsYMenu.IsChecked = false;
        if (NDim == 3)
        {
            ReactionsZMenu.Checked -= ReactionsZMenu_Checked;
            ReactionsZMenu.Unchecked -= ReactionsZMenu_Unchecked;
            ReactionsZMenu.IsChecked = false;
        }
        UpdateReactions();
        ReactionsXMenu.Checked += ReactionsXMenu_Checked;
        ReactionsXMenu.Unchecked += ReactionsXMenu_Unchecked;
        ReactionsYMenu.Checked += ReactionsYMenu_Checked;
        ReactionsYMenu.Unchecked += ReactionsYMenu_Unchecked;
        if (NDim == 3)
        {
            ReactionsZMenu.Checked += ReactionsZMenu_Checked;
            ReactionsZMenu.Unchecked += ReactionsZMenu_Unchecked;
        }
    }

    /// <summary>
    /// Each single-axis toggle redraws reactions directly. These handlers are detached while the
    /// all-axes item changes the axes in bulk.
    /// </summary>
    private void ReactionsXMenu_Checked(object sender, RoutedEventArgs e)
    { UpdateReactions(); }

    private void ReactionsXMenu_Unchecked(object sender, RoutedEventArgs e)
    { UpdateReactions(); }

    private void ReactionsYMenu_Checked(object sender, RoutedEventArgs e)
    { UpdateReactions(); }

    private void ReactionsYMenu_Unchecked(object sender, RoutedEventArgs e)
    { UpdateReactions(); }

    private void ReactionsZMenu_Checked(object sender, RoutedEventArgs e)
    { UpdateReactions(); }

    private void ReactionsZMenu_Unchecked(object sender, RoutedEventArgs e)
    { UpdateReactions(); }

    /// <summary>
    /// The net reaction item is not detached by the bulk handlers, so every change to it redraws at
    /// once.
    /// </summary>
    private void ReactionsNetMenu_Checked(object sender, RoutedEventArgs e)
    { UpdateReactions(); }

    private void ReactionsNetMenu_Unchecked(object sender, RoutedEventArgs e)
    { UpdateReactions(); }

    /// <summary>
    /// Opens the context menu on a plain left click; WPF would otherwise open it only on right
    /// click.
    /// </summary>
    private void reactionsButton_Click(object sender, RoutedEventArgs e)
    { ReactionsButton.ContextMenu.IsOpen = true; }

    #endregion

    #region Loads

    private void LoadLoadsContextMenu(object sender, RoutedEventArgs e)
    { contextMenuLoads.IsOpen = true; }

    /// <summary>
    /// Shared click handler for the point-load menu items. The sender's Header picks the case. A
    /// header starting with "Point Loads XY" copies the all-axes check state to the X, Y and Z
    /// force items, and one starting with "Point Moments XY" does the same for the moment items. In
    /// 2D, Z is cleared after the copy, so checking all axes leaves X and Y on and Z off.
    /// </summary>
    private void LoadsMenu_Click(object sender, RoutedEventArgs e)
    {
        // The sender must be a MenuItem whose Header is a string, because both casts need it. A
        // null sender skips both header tests.
        if (sender != null && ((string)((MenuItem)sender).Header).StartsWith("Point Loads XY"))
        {
            var ch = LoadsXyzMenu.IsChecked;
            LoadsXMenu.IsChecked = LoadsYMenu.IsChecked = LoadsZMenu.IsChecked = ch;
            if (NDim == 2)
                LoadsZMenu.IsChecked = false;
        }

        if (sender != null && ((string)((MenuItem)sender).Header).StartsWith("Point Moments XY"))
        {
            var ch = LoadsMXyzMenu.IsChecked;
            LoadsMXMenu.IsChecked = LoadsMYMenu.IsChecked = LoadsMZMenu.IsChecked = ch;
            if (NDim == 2)
                LoadsMZMenu.IsChecked = false;
        }

        // The parent menu item's header names the chosen load function, and _curFunction keeps it
        // for UpdatePonctualLoads. If the item has no MenuItem parent, the previous function is
        // kept.
        if ((sender as MenuItem)?.Parent is MenuItem function) _curFunction = function.Header as string;
        UpdatePonctualLoads();
    }

    /// <summary>
    /// Follows the point-load pattern: the parent header goes into a field kept for distributed
    /// loads, and only that layer is redrawn.
    /// </summary>
    private void DistributedLoads_Click(object sender, RoutedEventArgs e)
    {
        if ((sender as MenuItem)?.Parent is MenuItem function) _curDistrFunction = function.Header as string;
        UpdateDistributedLoads();
    }

    /// <summary>
    /// Same pattern, storing the function for trapezoidal loads in local axes.
    /// </summary>
    private void TrapLocalLoads_Click(object sender, RoutedEventArgs e)
    {
        if ((sender as MenuItem)?.Parent is MenuItem function) _currTrapLocalFunction = function.Header as string;
        UpdateTrapLocalLoads();
    }

    /// <summary>
    /// Same pattern, storing the function for trapezoidal loads in global axes.
    /// </summary>
    private void TrapGlobalLoads_Click(object sender, RoutedEventArgs e)
    {
        if ((sender as MenuItem)?.Parent is MenuItem function) _currTrapGlobalFunction = function.Header as string;
        UpdateTrapGlobalLoads();
    }

    #endregion

    #region relax

    /// <summary>
    /// Relax is set in the same way as Supports. ApplyFontToLegend runs last, so it acts on the
    /// legend as UpdateRelax left it.
    /// </summary>
    private void relaxButton_Click(object sender, RoutedEventArgs e)
    {
        if (TypeScenario == Scenario.None) return;
        if (RelaxButton.IsChecked != null) Relax = RelaxButton.IsChecked.Value;
        UpdateRelax();
        ApplyFontToLegend();
    }

    #endregion

    #region Vectores

    /// <summary>
    /// Speed and acceleration vectors apply only to mechanical results, and the click is ignored in
    /// other scenarios. GetValueOrDefault turns an indeterminate toggle into false.
    /// </summary>
    private void btSpeedV_Click(object sender, RoutedEventArgs e)
    {
        if (TypeScenario != Scenario.Mechanical) return;
        DrawSpeedV = BtSpeedV.IsChecked.GetValueOrDefault();
        UpdateDefVects();
    }

    private void btAccV_Click(object sender, RoutedEventArgs e)
    {
        if (TypeScenario != Scenario.Mechanical) return;
        DrawAccV = BtAccV.IsChecked.GetValueOrDefault();
        UpdateDefVects();
    }

    /// <summary>
    /// Reapplies the current vector scale by redrawing the vectors.
    /// </summary>
    private void applyScaleVectors_Click(object sender, RoutedEventArgs e)
    { UpdateDefVects(); }

    /// <summary>
    /// Restores the spin box default when its text is left empty or is not a number, so the scale
    /// field is not left blank. Example: typing "abc" and tabbing away fails TryParse, and Text is
    /// reset to the DefaultValue string.
    /// </summary>
    private void vectorScale_LostFocus(object sender, RoutedEventArgs e)
    {
        // Skipped while the form is being set up.
        if (!formActive) return;
        var valSpin = sender as DoubleUpDown;
        if (valSpin != null)
        {
            var vector = valSpin;
            var isDouble = double.TryParse(vector.Text, out _);
            if (vector.Text == null || !isDouble || vector.Text == "")
                vector.Text = vector.DefaultValue.ToString();
        }
    }

    #endregion

    #region aceleraciones y desplazamientos inicial y final

    /// <summary>
    /// Swaps the initial and displaced configuration toggles. Setting IsChecked in code does not
    /// raise Click, so the two Click handlers below do not run from here, and DrawInit and DrawDisp
    /// stay as they were. A null state stays null, because negating a nullable bool keeps null.
    /// </summary>
    private void SwitchConfClick(object sender, RoutedEventArgs e)
    {
        BtInitialConf.IsChecked = !BtInitialConf.IsChecked;
        BtDispConf.IsChecked = !BtDispConf.IsChecked;
    }

    /// <summary>
    /// Shows or hides the initial configuration layer and its legend entry. The entry is removed
    /// first and added back only when drawing, so it never appears twice.
    /// </summary>
    private void btInitialConf_Click(object sender, RoutedEventArgs e)
    {
        if (TypeScenario != Scenario.Mechanical) return;
        DrawInit = BtInitialConf.IsChecked.GetValueOrDefault();
        if (LegendModelItemsPlotted.Children.Contains(_legendStructInitConf))
            LegendModelItemsPlotted.Children.Remove(_legendStructInitConf);
        if (DrawInit)
        {
            if (TypeScenario == Scenario.Mechanical && !LegendModelItemsPlotted.Children.Contains(_legendStructInitConf))
                LegendModelItemsPlotted.Children.Add(_legendStructInitConf);
        }

        UpdateAll();
    }

    /// <summary>
    /// The legend text carries the current displacement scale; for example, UadScale.Value 50 gives
    /// "DISPLACED CONFIGURATION (x50)". Removing and re-adding the entry refreshes the text and
    /// moves it to the end of the legend.
    /// </summary>
    private void btDispConf_Click(object sender, RoutedEventArgs e)
    {
        if (TypeScenario != Scenario.Mechanical) return;
        DrawDisp = BtDispConf.IsChecked.GetValueOrDefault();
        if (LegendModelItemsPlotted.Children.Contains(_legendStructDispConf))
            LegendModelItemsPlotted.Children.Remove(_legendStructDispConf);
        if (DrawDisp)
        {
            _legendStructDispConf.Text = "DISPLACED CONFIGURATION (x" + UadScale.Value + ")";
            LegendModelItemsPlotted.Children.Add(_legendStructDispConf);
        }

        UpdateAll();
    }

    #endregion

    #region Diag/Normal en los diagramas de NMV

    /// <summary>
    /// When the NMV diagram option is not selected, the displacement and element layers are cleared
    /// before the full redraw. Beam-shell temperatures are also cleared when codeVersion equals
    /// "ZENVOLIN". Otherwise only the redraw runs.
    /// </summary>
    private void RbNMV_Checked(object sender, RoutedEventArgs e)
    {
        if (RbDiagsNMV.IsChecked == false)
        {
            UnCheckDisplacements();
            if (codeVersion == "ZENVOLIN") UnCheckBSTemp();
            UnCheckElements();
        }

        UpdateAll();
    }

    #endregion

    #region Normal columns/Inverted columns

    /// <summary>
    /// Sets the palette direction on the window and on each option panel. The panels can be null
    /// before results are loaded, and null panels are skipped.
    /// </summary>
    private void RbNormCols_Checked(object sender, RoutedEventArgs e)
    {
        if (StressOptions != null) StressOptions.isnormalpalette = true;
        if (DispOptions != null) DispOptions.isnormalpalette = true;
        isnormalpalette = true;
        UpdateAll();
    }

    /// <summary>
    /// Same as the normal palette, with the direction inverted.
    /// </summary>
    private void RbInvCols_Checked(object sender, RoutedEventArgs e)
    {
        if (StressOptions != null) StressOptions.isnormalpalette = false;
        if (DispOptions != null) DispOptions.isnormalpalette = false;
        isnormalpalette = false;
        UpdateAll();
    }

    #endregion

    #region Effects scaling

    /// <summary>
    /// Refreshes the displaced-configuration legend as btDispConf_Click does, but leaves DrawDisp
    /// unchanged, so a new UadScale value reaches both the legend text and the redraw.
    /// </summary>
    private void applyScale_Click(object sender, RoutedEventArgs e)
    {
        if (LegendModelItemsPlotted.Children.Contains(_legendStructDispConf))
            LegendModelItemsPlotted.Children.Remove(_legendStructDispConf);
        if (DrawDisp)
        {
            _legendStructDispConf.Text = "DISPLACED CONFIGURATION (x" + UadScale.Value + ")";
            LegendModelItemsPlotted.Children.Add(_legendStructDispConf);
        }

        UpdateAll();
    }

    #endregion

    #region times combobox

    /// <summary>
    /// Resets colour-scale ranges for the newly selected time step and then redraws.
    /// Times.SelectedIndex indexes every per-step list used here, so each list needs at least as
    /// many entries as Times has items. sectionsSelection_SelectionChanged calls this with null
    /// arguments, and neither argument is read.
    /// </summary>
    private void times_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Returns early during setup or when there are no steps, so no step list is indexed while
        // empty.
        if (!formActive || Times.Items.Count == 0) return;
        LegendTime.Children.Clear();
        // The time label is always cleared but added back only for a model with results; for
        // example, selecting 120 shows "TIME : 120 sec".
        if (modelWithResults)
            LegendTime.Children.Add(new TextBlock { Text = "TIME : " + Times.SelectedItem + " sec" });

        if (ThermOptions != null)
        {
            // Old-format temperatures: the range covers the step's temperatures and, when voids
            // exist, the void temperatures too. Example: temperatures 20..600 with voids 15..450
            // give a default range of 15..600. LINQ Min and Max throw on an empty sequence, so
            // every step needs at least one value.
            if (TypeScenario == Scenario.OldTemperat)
            {
                var minTempVal = StepsTempOld[Times.SelectedIndex].Temperatures.Min();
                if (HasTVoids)
                    minTempVal = Math.Min(minTempVal, StepsTempOld[Times.SelectedIndex].TVoids.Min());
                var maxTempVal = StepsTempOld[Times.SelectedIndex].Temperatures.Max();
                if (HasTVoids)
                    maxTempVal = Math.Max(maxTempVal, StepsTempOld[Times.SelectedIndex].TVoids.Max());
                ThermOptions.setDefaultMinMax(minTempVal, maxTempVal);
            }
            else if (TypeScenario == Scenario.Temperature)
            {
                // A single section uses the step list directly, with the same min/max rule as
                // above.
                if (NumberSections == NumberSections.Single)
                {
                    var minTempVal = StepsTemp[Times.SelectedIndex].Temperatures.Min();
                    if (HasTVoids)
                        minTempVal = Math.Min(minTempVal, StepsTemp[Times.SelectedIndex].TVoids.Min());
                    var maxTempVal = StepsTemp[Times.SelectedIndex].Temperatures.Max();
                    if (HasTVoids)
                        maxTempVal = Math.Max(maxTempVal, StepsTemp[Times.SelectedIndex].TVoids.Max());
                    ThermOptions.setDefaultMinMax(minTempVal, maxTempVal);
                }
                else if (NumberSections == NumberSections.Multiple)
                {
                    // With several sections, the sections combo box picks which section's step
                    // list is read, so both SectionsSelection and Times index here.
                    var selectedIndex = SectionsSelection.SelectedIndex;
                    var secTemp = SecsTemp[selectedIndex];
                    var minTempVal = secTemp.StepTemps[Times.SelectedIndex].Temperatures.Min();
                    if (HasTVoids)
                        minTempVal = Math.Min(minTempVal, secTemp.StepTemps[Times.SelectedIndex].TVoids.Min());
                    var maxTempVal = secTemp.StepTemps[Times.SelectedIndex].Temperatures.Max();
                    if (HasTVoids)
                        maxTempVal = Math.Max(maxTempVal, secTemp.StepTemps[Times.SelectedIndex].TVoids.Max());
                    ThermOptions.setDefaultMinMax(minTempVal, maxTempVal);
                }
            }
            else if (TypeScenario == Scenario.Mechanical)
            {
                // Mechanical models take the range from precomputed per-step extremes of whichever
                // beam-shell temperature item is checked. The tests run in the order min, max,
                // mean, so if several are checked the last one wins. With none checked, the range
                // stays 0..0.
                var minTempVal = 0.0;
                var maxTempVal = 0.0;

                if (MinTemperaturesBSButtonMenu.IsChecked)
                {
                    minTempVal = AllSectionsMinTempMin[Times.SelectedIndex];
                    maxTempVal = AllSectionsMinTempMax[Times.SelectedIndex];
                }

                if (MaxTemperaturesBSButtonMenu.IsChecked)
                {
                    minTempVal = AllSectionsMaxTempMin[Times.SelectedIndex];
                    maxTempVal = AllSectionsMaxTempMax[Times.SelectedIndex];
                }

                if (MeanTemperaturesBSButtonMenu.IsChecked)
                {
                    minTempVal = AllSectionsMeanTempMin[Times.SelectedIndex];
                    maxTempVal = AllSectionsMeanTempMax[Times.SelectedIndex];
                }

                ThermOptions.setDefaultMinMax(minTempVal, maxTempVal);
            }
        }

        // The other panels reset their ranges from the same step. Fiber panels also need the beam
        // and Gauss point that were picked in the fiber dialog.
        if (DispOptions != null) DispOptions.setMinMaxFromStep(Times.SelectedIndex);
        if (StressOptions != null) StressOptions.setMinMaxFromStepAndStressType(Times.SelectedIndex, TypeStress);
        if (NGSSDOptions != null) NGSSDOptions.setMinMaxFromStepAndStressType(Times.SelectedIndex, TypeNGSSD);
        if (FiberStresses && FiberStressesOptions != null)
            FiberStressesOptions.setMinMaxFromStep(Times.SelectedIndex, beamPlotted, gaussPointPlotted);
        if (FiberStrains && FiberStrainsOptions != null)
            FiberStrainsOptions.setMinMaxFromStep(Times.SelectedIndex, beamPlotted, gaussPointPlotted);
        if (FiberModulus && FiberModulusOptions != null)
            FiberModulusOptions.setMinMaxFromStep(Times.SelectedIndex, beamPlotted, gaussPointPlotted);
        UpdateAll();
    }

    #endregion

    #region Sections combobox

    /// <summary>
    /// In Temperature scenarios, a section change reuses the time handler to recompute the range
    /// for the new section. In OldTemperat scenarios, each step records one element and point. If
    /// the selected label does not match the current step, Times moves to the first step whose
    /// label matches, and that index change raises times_SelectionChanged.
    /// </summary>
    private void sectionsSelection_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (!formActive) return;
        if (TypeScenario == Scenario.Temperature && SecsTemp.Count > 0 && Times.SelectedIndex >= 0)
        {
            times_SelectionChanged(null, null);
        }

        if (TypeScenario == Scenario.OldTemperat && StepsTempOld.Count > 0 && Times.SelectedIndex >= 0)
        {
            var currSel = StepsTempOld[Times.SelectedIndex];
            // Equals compares the selected item with a built string, so the combo box items must
            // be strings in exactly the "Element: x - Point: y" format to match.
            if (!SectionsSelection.SelectedItem.Equals(
                    "Element: " + currSel.ElementSection + " - Point: " + currSel.PointSection))
                for (var i = 0; i < StepsTempOld.Count; i++)
                {
                    currSel = StepsTempOld[i];
                    if (SectionsSelection.SelectedItem.Equals(
                            "Element: " + currSel.ElementSection + " - Point: " + currSel.PointSection))
                    {
                        Times.SelectedIndex = i;
                        break;
                    }
                }
        }
    }

    #endregion

    #region Results Paintables

    /// <summary>
    /// Checking a paintable result sets its flag, sets PlottingPaintableResults, and clears the
    /// other paintables through UncheckAllPaintablesExcept. It then redraws the temperature, the
    /// value labels and the element numbering.
    /// </summary>
    private void temperatureButton_Checked(object sender, RoutedEventArgs e)
    {
        if (TypeScenario == Scenario.None || !formActive) return;
        Temperature = TemperatureButton.IsChecked.GetValueOrDefault();
        PlottingPaintableResults = true;
        UncheckAllPaintablesExcept(sender);
        UpdateTemperature();
        UpdateTempValues();
        UpdateElementNumbering();
    }

    /// <summary>
    /// Void temperature does not call UncheckAllPaintablesExcept, so other paintables stay checked,
    /// and only UpdateTVoid runs.
    /// </summary>
    private void tvoidButton_Checked(object sender, RoutedEventArgs e)
    {
        if (TypeScenario == Scenario.None || !formActive) return;
        TVoid = TVoidButton.IsChecked.GetValueOrDefault();
        PlottingPaintableResults = true;
        UpdateTVoid();
    }

    /// <summary>
    /// Unchecking redraws the same layers but leaves PlottingPaintableResults as it was.
    /// </summary>
    private void temperatureButton_Unchecked(object sender, RoutedEventArgs e)
    {
        if (TypeScenario == Scenario.None || !formActive) return;
        Temperature = TemperatureButton.IsChecked.GetValueOrDefault();
        UpdateTemperature();
        UpdateTempValues();
        UpdateElementNumbering();
    }

    private void tvoidButton_Unchecked(object sender, RoutedEventArgs e)
    {
        if (TypeScenario == Scenario.None || !formActive) return;
        TVoid = TVoidButton.IsChecked.GetValueOrDefault();
        UpdateTVoid();
    }

    /// <summary>
    /// Warping follows the same check flow as temperature, without the value labels.
    /// </summary>
    private void warpingButton_Checked(object sender, RoutedEventArgs e)
    {
        if (TypeScenario == Scenario.None || !formActive) return;
        Warping = WarpingButton.IsChecked.GetValueOrDefault();
        PlottingPaintableResults = true;
        UncheckAllPaintablesExcept(sender);
        UpdateWarping();
        UpdateElementNumbering();
    }

    private void warpingButton_Unchecked(object sender, RoutedEventArgs e)
    {
        if (TypeScenario == Scenario.None || !formActive) return;
        Warping = WarpingButton.IsChecked.GetValueOrDefault();
        UpdateWarping();
        UpdateElementNumbering();
    }

    /// <summary>
    /// Fiber results open a modal dialog over the current step's beam values to choose a beam and a
    /// Gauss point. Cancelling unchecks the button; that raises the Unchecked handler, which resets
    /// FiberStresses. Confirming stores the choice in beamPlotted and gaussPointPlotted, and
    /// times_SelectionChanged reuses it on later step changes.
    /// </summary>
    private void fiberStressesButton_Checked(object sender, RoutedEventArgs e)
    {
        if (!formActive || TypeScenario == Scenario.None) return;
        FiberStresses = true;
        PlottingPaintableResults = true;
        UncheckAllPaintablesExcept(sender);
        // StepsValuesInFibers is indexed by the selected step, so a step must be selected.
        var frmGaussPoints = new formFibers(StepsValuesInFibers[Times.SelectedIndex].StressesInBeamElems, ResultType.FiberStresses);
        frmGaussPoints.ShowDialog();
        if (!frmGaussPoints.confirmation)
        {
            FiberStressesButton.IsChecked = false;
        }
        else
        {
            beamPlotted = frmGaussPoints.selectedBeam;
            gaussPointPlotted = frmGaussPoints.selectedGauss;
            FiberStressesOptions.setMinMaxFromStep(Times.SelectedIndex, beamPlotted, gaussPointPlotted);
            UpdateFiberStresses();
            UpdateElementNumbering();
        }
    }

    private void fiberStressesButton_Unchecked(object sender, RoutedEventArgs e)
    {
        if (!formActive || TypeScenario == Scenario.None) return;
        FiberStresses = false;
        UpdateFiberStresses();
        UpdateElementNumbering();
    }

    /// <summary>
    /// Same flow as fiber stresses, using strain values and the strain options panel.
    /// </summary>
    private void fiberStrainsButton_Checked(object sender, RoutedEventArgs e)
    {
        if (!formActive || TypeScenario == Scenario.None) return;
        FiberStrains = true;
        PlottingPaintableResults = true;
        UncheckAllPaintablesExcept(sender);
        var frmGaussPoints = new formFibers(StepsValuesInFibers[Times.SelectedIndex].StrainsInBeamElems, ResultType.FiberStrains);
        frmGaussPoints.ShowDialog();
        if (!frmGaussPoints.confirmation)
        {
            FiberStrainsButton.IsChecked = false;
        }
        else
        {
            beamPlotted = frmGaussPoints.selectedBeam;
            gaussPointPlotted = frmGaussPoints.selectedGauss;
            FiberStrainsOptions.setMinMaxFromStep(Times.SelectedIndex, beamPlotted, gaussPointPlotted);
            UpdateFiberStrains();
            UpdateElementNumbering();
        }
    }

    private void fiberStrainsButton_Unchecked(object sender, RoutedEventArgs e)
    {
        if (!formActive || TypeScenario == Scenario.None) return;
        FiberStrains = false;
        UpdateFiberStrains();
        UpdateElementNumbering();
    }

    /// <summary>
    /// Same flow again with modulus values. beamPlotted and gaussPointPlotted are shared by all
    /// three fiber results, so the most recent dialog choice applies to each of them.
    /// </summary>
    private void modulusStressesButton_Checked(object sender, RoutedEventArgs e)
    {
        if (!formActive || TypeScenario == Scenario.None) return;
        FiberModulus = true;
        PlottingPaintableResults = true;
        UncheckAllPaintablesExcept(sender);
        var frmGaussPoints = new formFibers(StepsValuesInFibers[Times.SelectedIndex].ModulusInBeamElems, ResultType.FiberModulus);
        frmGaussPoints.ShowDialog();
        if (!frmGaussPoints.confirmation)
        {
            FiberModulusButton.IsChecked = false;
        }
        else
        {
            beamPlotted = frmGaussPoints.selectedBeam;
            gaussPointPlotted = frmGaussPoints.selectedGauss;
            FiberModulusOptions.setMinMaxFromStep(Times.SelectedIndex, beamPlotted, gaussPointPlotted);
            UpdateFiberModulus();
            UpdateElementNumbering();
        }
    }

    private void modulusStressesButton_Unchecked(object sender, RoutedEventArgs e)
    {
        if (!formActive || TypeScenario == Scenario.None) return;
        FiberModulus = false;
        UpdateFiberModulus();
        UpdateElementNumbering();
    }

    /// <summary>
    /// Displacement also clears the element display through UnCheckElements before it reads the
    /// toggle state.
    /// </summary>
    private void displacementButton_Checked(object sender, RoutedEventArgs e)
    {
        if (!formActive || TypeScenario == Scenario.None) return;
        UnCheckElements();
        Displacement = DisplacementButton.IsChecked.GetValueOrDefault();
        PlottingPaintableResults = true;
        UncheckAllPaintablesExcept(sender);
        UpdateDisplacements();
        UpdateElementNumbering();
    }

    private void displacementButton_Unchecked(object sender, RoutedEventArgs e)
    {
        if (!formActive || TypeScenario == Scenario.None) return;
        Displacement = DisplacementButton.IsChecked.GetValueOrDefault();
        UpdateDisplacements();
        UpdateElementNumbering();
    }

    /// <summary>
    /// Opens the context menu on a plain click, but only when a scenario is loaded.
    /// </summary>
    private void NGStressButtonMenu_Click(object sender, RoutedEventArgs e)
    {
        if (!formActive || TypeScenario == Scenario.None) return;
        NGStressButton.ContextMenu.IsOpen = true;
    }

    private void TemperaturesBSButtonMenu_Click(object sender, RoutedEventArgs e)
    {
        if (!formActive || TypeScenario == Scenario.None) return;
        TemperaturesBSButton.ContextMenu.IsOpen = true;
    }

    /// <summary>
    /// Each of the min, max and mean beam-shell temperature items clears elements, displacements,
    /// the other temperature items and stresses. It then seeds ThermOptions with the step's
    /// precomputed range for that statistic before UpdateBSTemperatures draws it. The key passed to
    /// UpdateBSTemperatures ("min", "max" or "mean") selects the statistic.
    /// </summary>
    private void MinTemperaturesBSButtonMenu_Checked(object sender, RoutedEventArgs e)
    {
        if (!formActive || TypeScenario == Scenario.None) return;
        UnCheckElements();
        UnCheckDisplacements();
        UncheckAllTemperaturesBS(sender);
        UnCheckAllPaintableStresses(sender);
        UncheckAllPaintablesExcept(sender);
        StoreStringBSTemp("Generating Min Beam-Shell Temperatures");
        var minTempVal = 0.0;
        var maxTempVal = 0.0;
        minTempVal = AllSectionsMinTempMin[Times.SelectedIndex];
        maxTempVal = AllSectionsMinTempMax[Times.SelectedIndex];
        ThermOptions.setDefaultMinMax(minTempVal, maxTempVal);
        UpdateBSTemperatures("Generating Min Beam-Shell Temperatures", MinTemperaturesBSButtonMenu.IsChecked, "min");
    }

    /// <summary>
    /// Unchecking redraws with the new false state and leaves the ranges and the other items as
    /// they are.
    /// </summary>
    private void MinTemperaturesBSButtonMenu_Unchecked(object sender, RoutedEventArgs e)
    {
        if (!formActive || TypeScenario == Scenario.None) return;
        UpdateBSTemperatures("Generating Min Beam-Shell Temperatures", MinTemperaturesBSButtonMenu.IsChecked, "min");
    }

    /// <summary>
    /// Same sequence for the maximum. The text given to StoreStringBSTemp matches the text passed
    /// to UpdateBSTemperatures.
    /// </summary>
    private void MaxTemperaturesBSButtonMenu_Checked(object sender, RoutedEventArgs e)
    {
        if (!formActive || TypeScenario == Scenario.None) return;
        UnCheckElements();
        UnCheckDisplacements();
        UncheckAllTemperaturesBS(sender);
        UnCheckAllPaintableStresses(sender);
        UncheckAllPaintablesExcept(sender);
        StoreStringBSTemp("Generating Max Beam-Shell Temperatures");
        var minTempVal = 0.0;
        var maxTempVal = 0.0;
        minTempVal = AllSectionsMaxTempMin[Times.SelectedIndex];
        maxTempVal = AllSectionsMaxTempMax[Times.SelectedIndex];
        ThermOptions.setDefaultMinMax(minTempVal, maxTempVal);
        UpdateBSTemperatures("Generating Max Beam-Shell Temperatures", MaxTemperaturesBSButtonMenu.IsChecked, "max");
    }

    private void MaxTemperaturesBSButtonMenu_Unchecked(object sender, RoutedEventArgs e)
    {
        if (!formActive || TypeScenario == Scenario.None) return;
        UpdateBSTemperatures("Generating Max Beam-Shell Temperatures", MaxTemperaturesBSButtonMenu.IsChecked, "max");
    }

    /// <summary>
    /// The mean repeats the sequence, but calls UncheckAllTemperaturesBS first, before elements and
    /// displacements are cleared.
    /// </summary>
    private void MeanTemperaturesBSButtonMenu_Checked(object sender, RoutedEventArgs e)
    {
        if (!formActive || TypeScenario == Scenario.None) return;
        UncheckAllTemperaturesBS(sender);
        UnCheckElements();
        UnCheckDisplacements();
        UnCheckAllPaintableStresses(sender);
        UncheckAllPaintablesExcept(sender);
        StoreStringBSTemp("Generating Mean Beam-Shell Temperatures");
        var minTempVal = 0.0;
        var maxTempVal = 0.0;
        minTempVal = AllSectionsMeanTempMin[Times.SelectedIndex];
        maxTempVal = AllSectionsMeanTempMax[Times.SelectedIndex];
        ThermOptions.setDefaultMinMax(minTempVal, maxTempVal);
        UpdateBSTemperatures("Generating Mean Beam-Shell Temperatures", MeanTemperaturesBSButtonMenu.IsChecked, "mean");
    }

    private void MeanTemperaturesBSButtonMenu_Unchecked(object sender, RoutedEventArgs e)
    {
        if (!formActive || TypeScenario == Scenario.None) return;
        UpdateBSTemperatures("Generating Mean Beam-Shell Temperatures", MeanTemperaturesBSButtonMenu.IsChecked,
            "mean");
    }

    private void StressButtonMenu_Click(object sender, RoutedEventArgs e)
    {
        if (!formActive || TypeScenario == Scenario.None) return;
        StressButton.ContextMenu.IsOpen = true;
    }

    /// <summary>
    /// Axial stiffness is drawn through the beam stress path. When the NMV diagram option is not
    /// selected, it clears elements, displacements and, when codeVersion equals "ZENVOLIN",
    /// beam-shell temperatures. In either mode it clears the other beam stress items and the truss
    /// stresses.
    /// </summary>
    private void AxialStiffnessButtonMenu_Checked(object sender, RoutedEventArgs e)
    {
        if (!formActive || TypeScenario == Scenario.None) return;
        if (RbDiagsNMV.IsChecked == false)
        {
            UnCheckElements();
            UnCheckDisplacements();
            if (codeVersion == "ZENVOLIN") UnCheckBSTemp();
        }

        UnCheckAllBeamStressesExcept(sender);
        UnCheckTrussStresses();
        StoreStringBeamStress("Generating Visual for Beam Axial Stiffness");
        UpdateBeamStressesAndStiffness(_legendAxialStiffness, "Generating Visual for Beam Axial Stiffness",
            AxialStiffnessButtonMenu.IsChecked, TypeOfStress.AxialStiffness);
    }

    /// <summary>
    /// Unchecking passes the same legend and text, with IsChecked now false.
    /// </summary>
    private void AxialStiffnessButtonMenu_Unchecked(object sender, RoutedEventArgs e)
    {
        if (!formActive || TypeScenario == Scenario.None) return;
        UpdateBeamStressesAndStiffness(_legendAxialStiffness, "Generating Visual for Beam Axial Stiffness",
            AxialStiffnessButtonMenu.IsChecked, TypeOfStress.AxialStiffness);
    }

    #endregion
}
