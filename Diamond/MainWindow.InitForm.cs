/*
 * Configures the main window for the model and the kind of result just loaded. It writes the
 * legend header and element counts, then a switch on TypeScenario sets which toolbars, buttons and
 * menus are shown or enabled, and builds the result option panels that fit the available data.
 * Each panel is added to OptionPan with its apply and save handlers. The later .safircfg loading
 * only touches panels that are non-null, so the panels must be created first. A modelWithResults
 * test then hides the result toolbars when the scenario's data list is empty, index sets and
 * visibility flags are filled, and a worker thread computes Faces.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Security.Cryptography;
using Microsoft.Win32;
using System.Threading;
using System.Windows.Threading;
using System.Windows.Shell;
using System.Printing;
using OxyPlot;
using System.Xml.Serialization;
using HelixToolkit.Wpf;
using System.Xml.Schema;

using Path      = System.IO.Path;
using Rectangle = System.Windows.Shapes.Rectangle;
using Screen    = System.Windows.Forms.Screen;
using System.Windows.Documents;
using OxyPlot.Wpf;
using System.Security.Policy;
using static System.Net.Mime.MediaTypeNames;
using FontWeights = System.Windows.FontWeights;

#endregion

namespace Diamond
{
    public partial class MainWindow: Window
    {
        /// <summary>
        /// Expects the counts (NbNodes, NbBeams and the rest), TypeScenario, NumberSections and the
        /// step or result lists to be filled before it runs, because nearly every branch reads
        /// them. Beams, Shells, Solids, Trusses and Springs must hold at least as many entries as
        /// their counts, or the visibility loops near the end throw. Only the .safircfg section is
        /// wrapped in a try. An exception anywhere else leaves all later steps undone, including
        /// the thread start.
        /// </summary>
        private void InitForm()
        {
            // Initialize window size/position
            InitForm_curview();
            // Override some settings that should have their "default" applied

            LegendTitle.Children.Add(new TextBlock()
            {
                Text       = Properties.Settings.Default.progName + " " + Properties.Settings.Default.progYear + " for SAFIR",
                FontWeight = FontWeights.Bold,
                FontSize   = FontSize + 1
            });

            // The legend shows the file name without its folder or extension, so a fileName ending
            // in frame.OUT shows FILE : frame. NODES is always added, even when NbNodes is zero.
            // Each element kind below gets a line only when its count is positive, so a beams-only
            // model shows three lines.
            LengFileInfos.Children.Add(new TextBlock() { Text = "FILE : " + Path.GetFileNameWithoutExtension(fileName) });
            LengFileInfos.Children.Add(new TextBlock() { Text = "NODES : " + NbNodes });
            if (NbBeams > 0) LengFileInfos.Children.Add(new TextBlock() { Text = "BEAMS : " + NbBeams });
            if (NbShells > 0) LengFileInfos.Children.Add(new TextBlock() { Text = "SHELLS : " + NbShells });
            if (NbSprings > 0) LengFileInfos.Children.Add(new TextBlock() { Text = "SPRINGS : " + NbSprings });
            if (NbTrusses > 0) LengFileInfos.Children.Add(new TextBlock() { Text = "TRUSSES : " + NbTrusses });
            if (NbSolids > 0) LengFileInfos.Children.Add(new TextBlock() { Text = "SOLIDS : " + NbSolids });

            // Toolz starts on its first entry, whatever was selected before.
            Toolz.SelectedIndex = 0;

            // A fresh, empty menu is made on each run. Only the Mechanical branch passes it to
            // AddMenusLoads, so in every other scenario it keeps no items.
            contextMenuLoads = new ContextMenu();

            // deflections/moments: default visibility = collapsed
            RbDiagColText.Visibility = RbDiagsNMV.Visibility = RbColsNMV.Visibility = Visibility.Collapsed;
            // These diagram and palette radio buttons start collapsed for every scenario. Only the
            // Mechanical branch can make them visible again, and only when its beam-data and
            // compaVersion tests pass.
            InvPalette.Visibility = RbNormCols.Visibility = RbInvCols.Visibility = Visibility.Collapsed;

            // Exactly one branch runs per call. Each branch restates most control states
            // explicitly rather than relying on earlier values. A TypeScenario value with no
            // matching case leaves every control here as it was.
            switch (TypeScenario)
            {
                // ###################################################
                #region Concrete
                case Common.Scenario.OldTemperat:
                    // Old-format thermal results carry no displacements. The displacement switch
                    // is unchecked here and hidden further down, and the Configuration toolbar
                    // stays hidden while the Model, Results and Labels toolbars are shown.
                    HasDisplacements = false;

                    SwitchDisp.IsChecked = false;

                    DiamondViewport0.ContextMenu.Visibility = Visibility.Visible;

                    ToolBarVectors.Visibility = Visibility.Hidden;

                    // Common tools: ON
                    foreach (FrameworkElement item in ToolBarCommonTools.Items)
                    {
                        // Items are enabled and shown one by one, not only through the toolbar's
                        // own Visibility, because the None branch disables and hides items
                        // individually. Setting them here makes their state independent of what
                        // they held before.
                        item.IsEnabled = true;
                        item.Visibility = Visibility.Visible;
                    }

                    // MODel: ON
                    ToolBarModel.Visibility = Visibility.Visible;
                    foreach (FrameworkElement item in ToolBarModel.Items)
                    {
                        item.IsEnabled = true;
                        item.Visibility = Visibility.Visible;
                    }
                    // CONfiguration: OFF
                    ToolBarConfiguration.Visibility = Visibility.Hidden;
                    // The toolbar itself is hidden, so setting its items visible and enabled only
                    // keeps them in a known state. They still cannot be seen or clicked until the
                    // toolbar is shown.
                    foreach (FrameworkElement item in ToolBarConfiguration.Items)
                    {
                        item.IsEnabled = true;
                        item.Visibility = Visibility.Visible;
                    }
                    // RESults: ON
                    ToolBarResults.Visibility = Visibility.Visible;
                    foreach (FrameworkElement item in ToolBarResults.Items)
                    {
                        item.IsEnabled = true;
                        item.Visibility = Visibility.Visible;
                    }
                    // LABels: ON
                    ToolBarLabels.Visibility = Visibility.Visible;
                    foreach (FrameworkElement item in ToolBarLabels.Items)
                    {
                        item.IsEnabled = true;
                        item.Visibility = Visibility.Visible;
                    }

                    // Axes, Displacement, Backgrounds, Animate, Set initial
                    AxesButton.Visibility = Visibility.Hidden;
                    Stresses.Visibility           = ReactionsPanel.Visibility       = NGStresses.Visibility        = Visibility.Hidden;
                    // Collapsed, unlike Hidden, frees the button's layout space, so an empty
                    // ListFrontiers or Fixations leaves no gap in the toolbar. VoidsButton follows
                    // the same pattern with ListVoids.
                    FrontiersButton.Visibility    = ListFrontiers.Count == 0 ? Visibility.Collapsed : Visibility.Visible;
                    SupportsButton.Visibility     = Fixations.Count == 0 ? Visibility.Collapsed : Visibility.Visible;
                    BuildAnimation.IsEnabled      = FrontiersButton.IsEnabled       = NodesButton.IsEnabled        = SolidsButton.IsEnabled       = SupportsButton.IsEnabled     = true;
                    AxesButton.Visibility         = Visibility.Hidden;
                    VoidsButton.Visibility        = ListVoids.Count == 0 ? Visibility.Collapsed : Visibility.Visible;
                    VoidsButton.IsEnabled         = true;
                    SolidsButton.Visibility       = Visibility.Visible;
                    PropertiesButton.Visibility   = SepProp.Visibility              = Visibility.Visible;
                    ElementsPanel.Visibility      = LoadsPanel.Visibility           = Visibility.Hidden;
                    TemperaturesBS.Visibility     = Visibility.Hidden;
                    RelaxButton.Visibility        = Visibility.Hidden;
                    RelaxButton.IsEnabled         = false;
                    Configurations.Visibility     = Visibility.Hidden;

                    // The initial-configuration toggle is checked and the displaced one cleared,
                    // since HasDisplacements is false in this branch.
                    BtInitialConf.IsChecked = true;
                    BtDispConf.IsChecked    = false;

                    SectionContourPanel.Visibility = Visibility.Hidden;

                    Times.Visibility = TemperatureButton.Visibility = Visibility.Visible;
                    // The void temperature button appears and works only when HasTVoids is set;
                    // otherwise it is both hidden and disabled.
                    if (HasTVoids)
                    {
                        TVoidButton.Visibility = Visibility.Visible;
                        TVoidButton.IsEnabled = true;
                    }
                    else
                    {
                        TVoidButton.Visibility = Visibility.Hidden;
                        TVoidButton.IsEnabled = false;
                    }

                    SwitchDisp.Visibility = DisplacementButton.Visibility = WarpingButton.Visibility = Visibility.Hidden;
                    Times.IsEnabled = TemperatureButton.IsEnabled = true;
                    // The Section control appears only for NumberSections.Multiple; with a single
                    // section there is nothing to choose.
                    Section.Visibility = NumberSections == Common.NumberSections.Multiple ? Visibility.Visible : Visibility.Collapsed;

                    FiberStressesButton.Visibility = FiberStrainsButton.Visibility = FiberModulusButton.Visibility = Visibility.Hidden;

                    if (NumberSections == Common.NumberSections.Multiple)
                    {
                        // One label is kept per distinct element/point pair, in the order first
                        // met. For steps at (3,1), (3,1) and (3,2) the list holds two entries,
                        // Element: 3 - Point: 1 and Element: 3 - Point: 2, and the first is
                        // selected. Contains is a linear scan, so the cost grows with the square
                        // of the number of distinct pairs.
                        if (StepsTempOld.Count > 0)
                        {
                            List<string> sectsStr = new List<string>();
                            foreach (Common.StepTempOld st in StepsTempOld)
                            {
                                string toAdd = "Element: " + st.ElementSection + " - Point: " + st.PointSection;
                                if (!sectsStr.Contains(toAdd)) sectsStr.Add(toAdd);
                            }
                            SectionsSelection.ItemsSource = sectsStr;
                            SectionsSelection.SelectedIndex = 0;
                        }
                    }

                    Times.Items.Clear();
                    if (StepsTempOld.Count > 0)
                    {
                        // The colour range is seeded from the first step only. If step 0 has
                        // temperatures 20, 20 and 35, the panel starts at 20 to 35, even when
                        // later steps go higher. Min and Max throw on an empty Temperatures array,
                        // and no catch surrounds this code.
                        double minTemp = StepsTempOld[0].Temperatures.Min();
                        double maxTemp = StepsTempOld[0].Temperatures.Max();
                        // Times gets one entry per step, in list order, holding that step's Time
                        // value. Selecting index 0 starts the view on the first step.
                        foreach (Common.StepTempOld st in StepsTempOld) Times.Items.Add(st.Time);
                        Times.SelectedIndex = 0;
                        // The panel is created only when steps exist. Otherwise ThermOptions stays
                        // null and temp.safircfg is not read further down. Its apply and save
                        // clicks go to handlers of this window.
                        ThermOptions = new genericResultsOptions(minTemp, maxTemp, Common.ResultType.Temperature);
                        OptionPan.Children.Add(ThermOptions);
                        ThermOptions.apply.Click += applyThermalOptions_Click;
                        ThermOptions.save.Click  += TemperatureSaveUserConfig;
                    }
                    TemperaturesBS.Visibility = Visibility.Hidden;

                    SectionsSelection.Visibility = NumberSections == Common.NumberSections.Single ? Visibility.Collapsed : Visibility.Visible;
                    // With no steps, the Times box and the temperature button, both made visible
                    // above, are hidden again. This test must come after Times is filled.
                    if (Times.Items.Count == 0) Times.Visibility = TemperatureButton.Visibility = Visibility.Hidden;

                    TimeSteps.Visibility        = Visibility.Visible;
                    LabelsPanel.Visibility      = Visibility.Visible;
                    LabelsDisp.Visibility       = AllElems.Visibility      = Visibility.Hidden;
                    // AddValues is reset to unchecked in every branch except None, which leaves it
                    // untouched. Its caption says node here and in the Steel and Torsion branches,
                    // fibre in the fibre branch, and node/element in the Mechanical branch.
                    AddValues.Content           = "Pick node";
                    AddValues.IsChecked         = false;
                    ChartsButton.Visibility     = Visibility.Visible;
                    HyLoadsButton.Visibility    = Visibility.Hidden;
                    SameButton.Visibility       = Visibility.Hidden;
                    LFiresButton.Visibility     = Visibility.Hidden;
                    // DrawInit is set in the three thermal and fibre branches and in Torsion, but
                    // not in the Mechanical or None branches.
                    DrawInit = true;
                    break;
                #endregion
                // ###################################################
                #region Steel
                case Common.Scenario.Temperature:
                    // Steel temperature results use the same toolbar layout as the OldTemperat
                    // branch. Data come from StepsTemp for a single section or from SecsTemp for
                    // multiple sections, and void temperatures can widen the colour range.
                    HasDisplacements = false;

                    SwitchDisp.IsChecked = false;

                    DiamondViewport0.ContextMenu.Visibility = Visibility.Visible;

                    ToolBarVectors.Visibility = Visibility.Hidden;

                    // Common tools: ON
                    foreach (FrameworkElement item in ToolBarCommonTools.Items)
                    {
                        item.IsEnabled = true;
                        item.Visibility = Visibility.Visible;
                    }
                    // MODel: ON
                    ToolBarModel.Visibility = Visibility.Visible;
                    foreach (FrameworkElement item in ToolBarModel.Items)
                    {
                        item.IsEnabled = true;
                        item.Visibility = Visibility.Visible;
                    }
                    // CONfiguration: OFF
                    ToolBarConfiguration.Visibility = Visibility.Hidden;
                    foreach (FrameworkElement item in ToolBarConfiguration.Items)
                    {
                        item.IsEnabled = true;
                        item.Visibility = Visibility.Visible;
                    }
                    // RESults: ON
                    ToolBarResults.Visibility = Visibility.Visible;
                    foreach (FrameworkElement item in ToolBarResults.Items)
                    {
                        item.IsEnabled = true;
                        item.Visibility = Visibility.Visible;
                    }
                    // LABels: ON
                    ToolBarLabels.Visibility = Visibility.Visible;
                    foreach (FrameworkElement item in ToolBarLabels.Items)
                    {
                        item.IsEnabled = true;
                        item.Visibility = Visibility.Visible;
                    }

                    // Axes, Displacement, Backgrounds, Animate, Set initial
                    AxesButton.Visibility = Visibility.Hidden;
                    Stresses.Visibility = ReactionsPanel.Visibility = NGStresses.Visibility = Visibility.Hidden;
                    FrontiersButton.Visibility    = ListFrontiers.Count == 0 ? Visibility.Collapsed : Visibility.Visible;
                    SupportsButton.Visibility     = Fixations.Count == 0 ? Visibility.Collapsed : Visibility.Visible;
                    BuildAnimation.IsEnabled      = FrontiersButton.IsEnabled = NodesButton.IsEnabled = SolidsButton.IsEnabled = SupportsButton.IsEnabled = true;
                    AxesButton.Visibility = Visibility.Hidden;
                    VoidsButton.Visibility        = ListVoids.Count == 0 ? Visibility.Collapsed : Visibility.Visible;
                    VoidsButton.IsEnabled = true;
                    SolidsButton.Visibility       = Visibility.Visible;
                    PropertiesButton.Visibility   = SepProp.Visibility = Visibility.Visible;
                    ElementsPanel.Visibility      = LoadsPanel.Visibility = Visibility.Hidden;
                    RelaxButton.Visibility = Visibility.Hidden;
                    RelaxButton.IsEnabled = false;
                    Configurations.Visibility = Visibility.Hidden;

                    BtInitialConf.IsChecked = true;
                    BtDispConf.IsChecked    = false;

                    SectionContourPanel.Visibility = Visibility.Hidden;

                    TemperaturesBS.Visibility = Visibility.Hidden;

                    Times.Visibility = TemperatureButton.Visibility = Visibility.Visible;
                    SwitchDisp.Visibility = DisplacementButton.Visibility = WarpingButton.Visibility = Visibility.Hidden;
                    Times.IsEnabled = TemperatureButton.IsEnabled = true;
                    Section.Visibility = NumberSections == Common.NumberSections.Multiple ? Visibility.Visible : Visibility.Collapsed;
                    FiberStressesButton.Visibility = FiberStrainsButton.Visibility = FiberModulusButton.Visibility = Visibility.Hidden;

                    if (HasTVoids)
                    {
                        TVoidButton.Visibility = Visibility.Visible;
                        TVoidButton.IsEnabled = true;
                    }
                    else
                    {
                        TVoidButton.Visibility = Visibility.Hidden;
                        TVoidButton.IsEnabled = false;
                    }

                    // Local picks the step list that drives Times and the colour range. With
                    // multiple sections it is the first section's StepTemps when SecsTemp is not
                    // empty, and otherwise stays an empty list. With a single section it refers to
                    // StepsTemp itself, not a copy.
                    List<Common.StepTemp> Local = new List<Common.StepTemp>();
                    if (NumberSections == Common.NumberSections.Multiple)
                    {
                        if (SecsTemp.Count > 0) Local = SecsTemp[0].StepTemps;

                        // Section labels are built only when the first section has steps. They are
                        // then taken from every entry of SecsTemp, deduplicated as in the
                        // OldTemperat branch, and the first label is selected.
                        if (Local.Count > 0)
                        {
                            List<string> sectsStr = new List<string>();
                            foreach (Common.SectionTemps st in SecsTemp)
                            {
                                string toAdd = "Element: " + st.ElementSection.ToString() + " - Point: " + st.PointSection.ToString();
                                if (!sectsStr.Contains(toAdd)) sectsStr.Add(toAdd);
                            }

                            SectionsSelection.ItemsSource = sectsStr;
                            SectionsSelection.SelectedIndex = 0;
                        }
                    }
                    else
                    {
                        Local = StepsTemp;
                    }

                    if (Local.Count > 0)
                    {
                        // When HasTVoids is set, the range covers both fields of the first step:
                        // temperatures 20 to 800 with TVoids 15 to 650 give 15 to 800. Without
                        // HasTVoids the TVoids values are ignored and the range is 20 to 800.
                        double minTemp = Local[0].Temperatures.Min();
                        if (HasTVoids) minTemp = Math.Min(minTemp, Local[0].TVoids.Min());

                        double maxTemp = Local[0].Temperatures.Max();
                        if (HasTVoids) maxTemp = Math.Max(maxTemp, Local[0].TVoids.Max());

                        // Times is cleared and refilled only inside this block. The times listed
                        // come from Local, so with multiple sections they are those of the first
                        // section.
                        Times.Items.Clear();
                        foreach (Common.StepTemp st in Local) Times.Items.Add(st.Time);
                        Times.SelectedIndex = 0;
                        ThermOptions = new genericResultsOptions(minTemp, maxTemp, Common.ResultType.Temperature);
                        OptionPan.Children.Add(ThermOptions);
                        ThermOptions.apply.Click += applyThermalOptions_Click;
                        ThermOptions.save.Click  += TemperatureSaveUserConfig;
                    }

                    SectionsSelection.Visibility = NumberSections == Common.NumberSections.Single ? Visibility.Collapsed : Visibility.Visible;
                    // If Times ends up with no items, the Times box and the temperature button are
                    // hidden, even though they were set visible above.
                    if (Times.Items.Count == 0) Times.Visibility = TemperatureButton.Visibility = Visibility.Hidden;

                    TimeSteps.Visibility     = Visibility.Visible;
                    LabelsPanel.Visibility   = Visibility.Visible;
                    LabelsDisp.Visibility    = AllElems.Visibility = Visibility.Hidden;
                    AddValues.Content        = "Pick node";
                    AddValues.IsChecked      = false;
                    ChartsButton.Visibility  = Visibility.Visible;
                    HyLoadsButton.Visibility = Visibility.Hidden;
                    SameButton.Visibility    = Visibility.Hidden;
                    LFiresButton.Visibility  = Visibility.Hidden;
                    DrawInit = true;
                    break;
                #endregion
                // ###################################################
                #region Composite
                case Common.Scenario.StressesStrainsOrModulusInFibers:
                    // Fibre results cover stresses, strains or modulus. The Labels toolbar, voids,
                    // the temperature controls and the Section control are hidden. Each fibre
                    // result type gets its button and options panel only when its own flag is set.
                    HasDisplacements = false;

                    SwitchDisp.IsChecked = false;

                    DiamondViewport0.ContextMenu.Visibility = Visibility.Visible;

                    ToolBarVectors.Visibility = Visibility.Hidden;

                    // Common tools: ON
                    foreach (FrameworkElement item in ToolBarCommonTools.Items)
                    {
                        item.IsEnabled = true;
                        item.Visibility = Visibility.Visible;
                    }
                    // MODel: ON
                    ToolBarModel.Visibility = Visibility.Visible;
                    foreach (FrameworkElement item in ToolBarModel.Items)
                    {
                        item.IsEnabled = true;
                        item.Visibility = Visibility.Visible;
                    }
                    // CONfiguration: OFF
                    ToolBarConfiguration.Visibility = Visibility.Hidden;
                    foreach (FrameworkElement item in ToolBarConfiguration.Items)
                    {
                        item.IsEnabled = true;
                        item.Visibility = Visibility.Visible;
                    }
                    // RESults: ON
                    ToolBarResults.Visibility = Visibility.Visible;
                    foreach (FrameworkElement item in ToolBarResults.Items)
                    {
                        item.IsEnabled = true;
                        item.Visibility = Visibility.Visible;
                    }
                    // LABels: OFF
                    ToolBarLabels.Visibility = Visibility.Hidden;
                    // As with Configuration, the Labels items are set visible but stay out of
                    // sight, because their toolbar is hidden in this branch.
                    foreach (FrameworkElement item in ToolBarLabels.Items)
                    {
                        item.IsEnabled = true;
                        item.Visibility = Visibility.Visible;
                    }

                    // Axes, Displacement, Backgrounds, Animate, Set initial
                    AxesButton.Visibility = Visibility.Hidden;
                    Stresses.Visibility = ReactionsPanel.Visibility = NGStresses.Visibility = Visibility.Hidden;
                    FrontiersButton.Visibility    = ListFrontiers.Count == 0 ? Visibility.Collapsed : Visibility.Visible;
                    SupportsButton.Visibility     = Fixations.Count == 0 ? Visibility.Collapsed : Visibility.Visible;
                    BuildAnimation.IsEnabled      = FrontiersButton.IsEnabled = NodesButton.IsEnabled = SolidsButton.IsEnabled = SupportsButton.IsEnabled = true;
                    VoidsButton.Visibility = Visibility.Hidden;
                    VoidsButton.IsEnabled = false;
                    AxesButton.Visibility = Visibility.Hidden;
                    SolidsButton.Visibility       = Visibility.Visible;
                    RelaxButton.Visibility = Visibility.Hidden;
                    RelaxButton.IsEnabled = false;
                    PropertiesButton.Visibility   = SepProp.Visibility = Visibility.Visible;
                    ElementsPanel.Visibility      = LoadsPanel.Visibility = Visibility.Hidden;
                    Configurations.Visibility     = Visibility.Hidden;

                    BtInitialConf.IsChecked = true;
                    BtDispConf.IsChecked    = false;

                    TemperaturesBS.Visibility = SectionContourPanel.Visibility = Visibility.Hidden;

                    Times.Visibility = Visibility.Visible;
                    TemperatureButton.Visibility = Visibility.Hidden;
                    TVoidButton.Visibility = Visibility.Hidden;
                    SwitchDisp.Visibility = DisplacementButton.Visibility = WarpingButton.Visibility = Visibility.Hidden;
                    Times.IsEnabled = TemperatureButton.IsEnabled = true;
                    // Section is hidden here whatever NumberSections holds.
                    Section.Visibility = Visibility.Hidden;
                    FiberStressesButton.Visibility = FiberStrainsButton.Visibility = FiberModulusButton.Visibility = Visibility.Hidden;
                    Times.Items.Clear();
                    // Times comes from StepsValuesInFibers. The three Have...InBeam flags are
                    // tested independently, so anywhere from none to all three fiberOptions panels
                    // are created. Each panel gets the same StepsValuesInFibers list plus its own
                    // result type and handlers. A panel left null means its .safircfg file is
                    // skipped later.
                    if (StepsValuesInFibers.Count > 0)
                    {
                        foreach (Common.StepValuesInFibers sf in StepsValuesInFibers) Times.Items.Add(sf.Time);
                        Times.SelectedIndex = 0;

                        if (HaveStressesInBeam)
                        {
                            FiberStressesButton.Visibility = Visibility.Visible;
                            FiberStressesOptions = new fiberOptions(StepsValuesInFibers, Common.ResultType.FiberStresses);
                            OptionPan.Children.Add(FiberStressesOptions);
                            FiberStressesOptions.apply.Click += applyFiberStressesOptions_Click;
                            FiberStressesOptions.save.Click  += FiberStressesSaveUserConfig;
                        }
                        if (HaveStrainsInBeam)
                        {
                            FiberStrainsButton.Visibility = Visibility.Visible;
                            FiberStrainsOptions = new fiberOptions(StepsValuesInFibers, Common.ResultType.FiberStrains);
                            OptionPan.Children.Add(FiberStrainsOptions);
                            FiberStrainsOptions.apply.Click += applyFiberStrainsOptions_Click;
                            FiberStrainsOptions.save.Click  += FiberStrainsSaveUserConfig;
                        }
                        if (HaveModulusInBeam)
                        {
                            FiberModulusButton.Visibility = Visibility.Visible;
                            FiberModulusOptions = new fiberOptions(StepsValuesInFibers, Common.ResultType.FiberModulus);
                            OptionPan.Children.Add(FiberModulusOptions);
                            FiberModulusOptions.apply.Click += applyFiberModulusOptions_Click;
                            FiberModulusOptions.save.Click  += FiberModulusSaveUserConfig;
                        }
                    }

                    // Without any time step, the Times box and all three fibre buttons are hidden.
                    // This also undoes any button the flags above had shown.
                    if (Times.Items.Count == 0) Times.Visibility = FiberStressesButton.Visibility = FiberStrainsButton.Visibility = FiberModulusButton.Visibility = Visibility.Hidden;
                    TimeSteps.Visibility     = Visibility.Visible;
                    LabelsPanel.Visibility = Visibility.Hidden;
                    LabelsDisp.Visibility    = AllElems.Visibility = Visibility.Hidden;
                    // In this mode a pick targets a fibre rather than a node. The labels panel and
                    // the charts button are hidden.
                    AddValues.Content        = "Pick fibre";
                    AddValues.IsChecked      = false;
                    ChartsButton.Visibility  = Visibility.Hidden;
                    HyLoadsButton.Visibility = Visibility.Hidden;
                    SameButton.Visibility    = Visibility.Hidden;
                    LFiresButton.Visibility  = Visibility.Hidden;
                    DrawInit = true;
                    break;
                #endregion
                // ###################################################
                #region LSFD
                case Common.Scenario.Torsion:
                    // Torsion results have no time series, so TimeSteps and the charts button are
                    // hidden. The only result control is WarpingButton, which stays visible only
                    // when Warpings has values.
                    HasDisplacements = false;

                    SwitchDisp.IsChecked = false;

                    DiamondViewport0.ContextMenu.Visibility = Visibility.Visible;

                    ToolBarVectors.Visibility = Visibility.Hidden;

                    // Common tools: ON
                    foreach (FrameworkElement item in ToolBarCommonTools.Items)
                    {
                        item.IsEnabled = true;
                        item.Visibility = Visibility.Visible;
                    }

                    // MODel: ON
                    ToolBarModel.Visibility = Visibility.Visible;
                    foreach (FrameworkElement item in ToolBarModel.Items)
                    {
                        item.IsEnabled = true;
                        item.Visibility = Visibility.Visible;
                    }

                    // CONfiguration: OFF
                    ToolBarConfiguration.Visibility = Visibility.Hidden;
                    foreach (FrameworkElement item in ToolBarConfiguration.Items)
                    {
                        item.IsEnabled = true;
                        item.Visibility = Visibility.Visible;
                    }

                    // RESults: ON
                    ToolBarResults.Visibility = Visibility.Visible;
                    foreach (FrameworkElement item in ToolBarResults.Items)
                    {
                        item.IsEnabled = true;
                        item.Visibility = Visibility.Visible;
                    }

                    // LABels: OFF
                    ToolBarLabels.Visibility = Visibility.Hidden;
                    foreach (FrameworkElement item in ToolBarLabels.Items)
                    {
                        item.IsEnabled = true;
                        item.Visibility = Visibility.Visible;
                    }

                    Times.Visibility = Visibility.Visible;

                    // Axes, Displacement, Backgrounds, Animate, Set initial
                    AxesButton.Visibility = Visibility.Hidden;
                    Stresses.Visibility = ReactionsPanel.Visibility = NGStresses.Visibility = Visibility.Hidden;
                    FrontiersButton.Visibility    = ListFrontiers.Count == 0 ? Visibility.Collapsed : Visibility.Visible;
                    SupportsButton.Visibility     = Fixations.Count == 0 ? Visibility.Collapsed : Visibility.Visible;
                    // BuildAnimation is not enabled in this branch, unlike the three thermal and
                    // fibre branches.
                    SolidsButton.IsEnabled        = FrontiersButton.IsEnabled = NodesButton.IsEnabled = SupportsButton.IsEnabled = true;
                    VoidsButton.Visibility = Visibility.Hidden;
                    VoidsButton.IsEnabled = false;
                    RelaxButton.Visibility = Visibility.Hidden;
                    RelaxButton.IsEnabled = false;
                    SolidsButton.Visibility       = Visibility.Visible;
                    PropertiesButton.Visibility   = SepProp.Visibility = Visibility.Visible;
                    ElementsPanel.Visibility      = LoadsPanel.Visibility = Visibility.Hidden;
                    Configurations.Visibility     = Visibility.Hidden;

                    BtInitialConf.IsChecked = true;
                    BtDispConf.IsChecked    = false;

                    SameButton.Visibility = Visibility.Hidden;
                    LFiresButton.Visibility = Visibility.Hidden;

                    SectionContourPanel.Visibility = Visibility.Hidden;
                    TemperaturesBS.Visibility = Visibility.Hidden;
                    SwitchDisp.Visibility = DisplacementButton.Visibility = Visibility.Hidden;
                    TemperatureButton.Visibility = Visibility.Hidden;
                    TVoidButton.Visibility = Visibility.Hidden;
                    WarpingButton.IsEnabled = true;
                    WarpingButton.Visibility = Visibility.Visible;
                    Section.Visibility = FiberStressesButton.Visibility = FiberStrainsButton.Visibility = FiberModulusButton.Visibility = Visibility.Hidden;
                    // Unlike the temperature branches, the range spans the whole Warpings list:
                    // values -0.002, 0.001 and 0.004 give -0.002 to 0.004. With an empty list no
                    // WarpingOptions panel is made, and the button made visible just above is
                    // hidden again.
                    if (Warpings.Count > 0)
                    {
                        double min = Warpings.Min();
                        double max = Warpings.Max();
                        WarpingOptions = new genericResultsOptions(min, max, Common.ResultType.Warping);
                        OptionPan.Children.Add(WarpingOptions);
                        WarpingOptions.apply.Click += applyWarpOptions_Click;
                        WarpingOptions.save.Click  += WarpingSaveUserConfig;
                    }
                    else
                    {
                        WarpingButton.Visibility = Visibility.Hidden;
                    }

                    ChartsButton.Visibility = Visibility.Hidden;
                    HyLoadsButton.Visibility = Visibility.Hidden;
                    TimeSteps.Visibility = Visibility.Hidden;
                    LabelsPanel.Visibility = Visibility.Hidden;
                    LabelsDisp.Visibility = AllElems.Visibility = Visibility.Hidden;
                    AddValues.Content = "Pick node";
                    AddValues.IsChecked = false;
                    DrawInit = true;
                    break;
                #endregion
                // ###################################################
                #region Jade
                case Common.Scenario.Mechanical:

                    // Mechanical results. This is the only branch that sets HasDisplacements to
                    // true and shows the Configuration toolbar. It also fills the element and
                    // section menus per element kind and creates the displacement, stress, shell
                    // stress and force panels.
                    HasDisplacements = true;

                    #region >>> Setting global things

                    SwitchDisp.IsChecked = false;

                    // Reference of DIAMOND view is always present
                    DiamondViewport0.ContextMenu.Visibility = Visibility.Visible;

                    // ####################
                    // >>> Toolbar:

                    // Common tools: ON
                    foreach (FrameworkElement item in ToolBarCommonTools.Items)
                    {
                        item.IsEnabled = true;
                        item.Visibility = Visibility.Visible;
                    }

                    // MODel: ON
                    ToolBarModel.Visibility = Visibility.Visible;
                    foreach (FrameworkElement item in ToolBarModel.Items)
                    {
                        item.IsEnabled = true;
                        item.Visibility = Visibility.Visible;
                    }

                    // CONfiguration: ON
                    ToolBarConfiguration.Visibility = Visibility.Visible;
                    foreach (FrameworkElement item in ToolBarConfiguration.Items)
                    {
                        item.IsEnabled = true;
                        item.Visibility = Visibility.Visible;
                    }

                    // RESults: ON
                    ToolBarResults.Visibility = Visibility.Visible;
                    foreach (FrameworkElement item in ToolBarResults.Items)
                    {
                        item.IsEnabled = true;
                        item.Visibility = Visibility.Visible;
                    }

                    // LABels: ON
                    ToolBarLabels.Visibility = Visibility.Visible;
                    foreach (FrameworkElement item in ToolBarLabels.Items)
                    {
                        item.IsEnabled = true;
                        item.Visibility = Visibility.Visible;
                    }

                    // ####################
                    // >>> Menus

                    // Elements Set Visibility
                    ElementsMenuItem.Items.Clear();
                    // The menu, cleared just above, is rebuilt as the All entry, a separator, then
                    // one entry per element kind whose count is positive. A model with beams and
                    // shells therefore gets four items. Clearing first lets the same item objects
                    // be added again without duplicates; WPF does not let one element sit in two
                    // item collections.
                    ElementsMenuItem.Items.Add(ElementsMenuAll);
                    ElementsMenuItem.Items.Add(SepElemMenu);

                    if (NbBeams > 0) ElementsMenuItem.Items.Add(ElementsMenuBeams);
                    if (NbShells > 0) ElementsMenuItem.Items.Add(ElementsMenuShells);
                    if (NbTrusses > 0) ElementsMenuItem.Items.Add(ElementsMenuTrusses);
                    if (NbSolids > 0) ElementsMenuItem.Items.Add(ElementsMenuSolids);
                    if (NbSprings > 0) ElementsMenuItem.Items.Add(ElementsMenuSprings);

                    // The toolbar button's context menu is rebuilt by the same rule with its own
                    // item objects.
                    ElementsButtonMenu.ContextMenu.Items.Clear();
                    ElementsButtonMenu.ContextMenu.Items.Add(ElementsButtonMenuAll);
                    ElementsButtonMenu.ContextMenu.Items.Add(SepButtonMenu);

                    if (NbBeams > 0) ElementsButtonMenu.ContextMenu.Items.Add(ElementsButtonMenuBeams);
                    if (NbShells > 0) ElementsButtonMenu.ContextMenu.Items.Add(ElementsButtonMenuShells);
                    if (NbTrusses > 0) ElementsButtonMenu.ContextMenu.Items.Add(ElementsButtonMenuTrusses);
                    if (NbSolids > 0) ElementsButtonMenu.ContextMenu.Items.Add(ElementsButtonMenuSolids);
                    if (NbSprings > 0) ElementsButtonMenu.ContextMenu.Items.Add(ElementsButtonMenuSprings);

                    // The viewport context menu follows the same rule, but its spring entry comes
                    // before solids, unlike in the two menus above.
                    ElementsContext.Items.Clear();
                    ElementsContext.Items.Add(ElementsContextAll);
                    ElementsContext.Items.Add(SepElementsContext);

                    if (NbBeams > 0) ElementsContext.Items.Add(ElementsContextBeams);
                    if (NbShells > 0) ElementsContext.Items.Add(ElementsContextShells);
                    if (NbTrusses > 0) ElementsContext.Items.Add(ElementsContextTrusses);
                    if (NbSprings > 0) ElementsContext.Items.Add(ElementsContextSoils);
                    if (NbSolids > 0) ElementsContext.Items.Add(ElementsContextSolids);

                    // DefMomVis
                    if ((HaveMnvinBeams || HaveEIinBeams) && compaVersion >= 0)
                    {
                        // The N/M/V diagram choices appear only when beams carry MNV or EI data
                        // and compaVersion is zero or more. Diagrams, rather than colours, are
                        // then the checked default.
                        RbDiagColText.Visibility = RbDiagsNMV.Visibility = RbColsNMV.Visibility = Visibility.Visible;
                        RbDiagsNMV.IsChecked = true;
                    }
                    // HasDisplacements was set true at the start of this branch, so this test
                    // reduces to compaVersion >= 0. The palette controls are shown for any
                    // compaVersion of zero or more, with normal colours checked.
                    if ((HaveEIinBeams || HasDisplacements) && compaVersion >= 0)
                    {
                        InvPalette.Visibility = Visibility.Visible;
                        RbNormCols.Visibility = RbInvCols.Visibility = Visibility.Visible;
                        RbNormCols.IsChecked = true;
                    }

                    // Vectors
                    ToolBarVectors.Visibility = Visibility.Hidden;
                    // The vector toolbar, HyLoadsButton and SameButton each start hidden and are
                    // shown only when their own data flag is set.
                    if (HasDefVectors)
                    {
                        ToolBarVectors.Visibility = Visibility.Visible;
                    }

                    //HyLoadsButton
                    HyLoadsButton.Visibility = Visibility.Hidden;
                    if(HaveNHyLoads)
                    {
                        HyLoadsButton.Visibility = Visibility.Visible;
                    }

                    // CONTOURS -> Solid || Shells
                    SectionContourPanel.Visibility = Visibility.Hidden;

                    // The contour panel is shown when beam contours (NbSectionContours) or shell
                    // contours (NbSSectionContours) exist. Both the button menu and
                    // SectionsContext then hold All, a separator and one entry for each kind
                    // present. With neither kind, or a negative compaVersion, the panel stays
                    // hidden and both menus keep their previous items.
                    if ((NbSectionContours > 0 || NbSSectionContours > 0) && compaVersion >= 0)
                    {
                        SectionContourPanel.Visibility = Visibility.Visible;
                        SectionsButtonMenu.ContextMenu.Items.Clear();
                        SectionsButtonMenu.ContextMenu.Items.Add(SectionsButtonMenuAll);
                        SectionsButtonMenu.ContextMenu.Items.Add(SepSectionsButtonMenu);
                        if (NbSectionContours > 0 && compaVersion >= 0)
                            SectionsButtonMenu.ContextMenu.Items.Add(SectionsButtonMenuBeams);
                        if (NbSSectionContours > 0 && compaVersion >= 0)
                            SectionsButtonMenu.ContextMenu.Items.Add(SectionsButtonMenuShells);

                        // shell
                        SectionsContext.Items.Clear();
                        SectionsContext.Items.Add(SectionsContextAll);
                        SectionsContext.Items.Add(SepSectionsContext);
                        if (NbSectionContours > 0 && compaVersion >= 0)
                            SectionsContext.Items.Add(SectionsContextBeams);
                        if (NbSSectionContours > 0 && compaVersion >= 0)
                            SectionsContext.Items.Add(SectionsContextShells);
                    }

                    SameButton.Visibility = Visibility.Hidden;
                    if (HasSAME)
                    {
                        SameButton.Visibility = Visibility.Visible;
                    }

                    LFiresButton.Visibility = Visibility.Hidden;
                    // Either Hasemi or Locafi data is enough to show LFiresButton.
                    if (HasHasemi || HasLocafi)
                    {
                        LFiresButton.Visibility = Visibility.Visible;
                    }

                    // Shell stress, strain and damage results are hidden when there is no SSD data
                    // or compaVersion is negative. Otherwise NGStresses keeps its current
                    // visibility, and the four rebar menu items are enabled only when HaveRebars
                    // is true.
                    if (!HaveSSDinShells || compaVersion < 0)
                    {
                        NGStresses.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        NGSSDRebarsSAMeanButtonMenu.IsEnabled = NGSSDRebarsSAMaxButtonMenu.IsEnabled = NGSSDRebarsSEMeanButtonMenu.IsEnabled = NGSSDRebarsSEMaxButtonMenu.IsEnabled = HaveRebars;
                    }

                    // Times ComboBox: Times
                    Times.Visibility = Visibility.Visible;

                    SwitchDisp.Visibility = Visibility.Visible;
                    // These panels are all made visible first. ReactionsPanel is then decided
                    // again by HaveReactions below.
                    TimeSteps.Visibility = DisplacementButton.Visibility = ElementsPanel.Visibility = ReactionsPanel.Visibility = LoadsPanel.Visibility = Visibility.Visible;

                    PropertiesButton.Visibility = SepProp.Visibility = Visibility.Visible;

                    AxesButton.Visibility         = Visibility.Visible;
                    Stresses.IsEnabled = BuildAnimation.IsEnabled = true;
                    SupportsButton.IsEnabled      = SwitchDisp.IsEnabled    = NodesButton.IsEnabled = Clear.IsEnabled      = DisplacementButton.IsEnabled = TimeSteps.IsEnabled = ElementsPanel.IsEnabled = true;
                    // SolidsButton and VoidsButton are hidden in this branch. RelaxButton is
                    // collapsed when ListOfBeamRelaxTypes is empty, and otherwise shown and
                    // enabled.
                    SolidsButton.Visibility       = Visibility.Hidden;
                    SwitchDisp.IsChecked = false;

                    VoidsButton.Visibility        = Visibility.Hidden;
                    VoidsButton.IsEnabled = false;
                    RelaxButton.Visibility        = ListOfBeamRelaxTypes.Count == 0 ? Visibility.Collapsed : Visibility.Visible;
                    RelaxButton.IsEnabled         = true;
                    AxesButton.IsEnabled          = true;

                    //loads menu visibility
                    LoadsXyzMenu.IsChecked = LoadsXMenu.IsChecked = LoadsYMenu.IsChecked = LoadsZMenu.IsChecked  = LoadsNetMenu.IsChecked = DistributedLoadsMenu.IsChecked = TrapGlobalLoadsMenu.IsChecked = false;
                    TrapLocalLoadsMenu.IsChecked = false;

                    LoadsMXyzMenu.IsChecked = LoadsMXMenu.IsChecked = LoadsMYMenu.IsChecked = LoadsMZMenu.IsChecked = false;

                    // Every load menu check was cleared just above, so no load family starts
                    // selected before the main and viewport load menus are handed to
                    // AddMenusLoads.
                    AddMenusLoads(LoadsMainMenu);
                    AddMenusLoads(LoadsContext);

                    //reactions menu visibility
                    if (HaveReactions)
                    {
                        ReactionsPanel.Visibility = Visibility.Visible;

                        // In 2D the reactions header reads XY and the Z entry is hidden. Any other
                        // NDim value is treated as 3D, with an XYZ header and a visible Z entry.
                        if (NDim == 2)
                        {
                            ReactionsXyzMenu.Header = "XY";
                            ReactionsZMenu.Visibility = Visibility.Hidden;
                        }
                        else
                        {
                            ReactionsXyzMenu.Header = "XYZ";
                            ReactionsZMenu.Visibility = Visibility.Visible;
                        }
                    }
                    else
                    {
                        ReactionsPanel.Visibility = Visibility.Hidden;
                    }

                    FrontiersButton.Visibility = ListFrontiers.Count == 0 ? Visibility.Collapsed : Visibility.Visible; ;
                    SupportsButton.Visibility = Fixations.Count == 0 ? Visibility.Collapsed : Visibility.Visible; ;
                    Configurations.Visibility = Visibility.Visible;

                    // Fibers / Temperature / Warping
                    Section.Visibility = FiberStressesButton.Visibility = FiberStrainsButton.Visibility = FiberModulusButton.Visibility = Visibility.Hidden;
                    TemperatureButton.Visibility = WarpingButton.Visibility = Visibility.Hidden;

                    // Temperatures: TemperaturesBS
                    TemperaturesBS.Visibility = Visibility.Hidden;
                    // Element temperatures are offered only when HasElemTemp is set and
                    // codeVersion equals that exact string. The range defaults to 20 to 20;
                    // otherwise it takes the first entries of AllSectionsMinTempMin and
                    // AllSectionsMinTempMax. Because this creates ThermOptions, temp.safircfg is
                    // also read for it later.
                    if (HasElemTemp && codeVersion == "ZENVOLIN")
                    {
                        TemperaturesBS.Visibility = Visibility.Visible;
                        double minvalue = 20; double maxvalue = 20;
                        if (AllSectionsMinTempMin.Count > 0)
                        {
                            minvalue = AllSectionsMinTempMin[0];
                            maxvalue = AllSectionsMinTempMax[0];
                        }
                        ThermOptions = new genericResultsOptions(minvalue, maxvalue, Common.ResultType.Temperature);
                        OptionPan.Children.Add(ThermOptions);
                        ThermOptions.apply.Click += applyThermalOptions_Click;
                        ThermOptions.save.Click  += TemperatureSaveUserConfig;
                    }

                    // TVoids
                    TVoidButton.Visibility = Visibility.Hidden;

                    // Stresses and Reactions: stressOptions
                    //   - Forces
                    AxialForceNxButtonMenu.IsEnabled = ShearForceVyButtonMenu.IsEnabled = ShearForceVzButtonMenu.IsEnabled = BendingMomentMzButtonMenu.IsEnabled = BendingMomentMyButtonMenu.IsEnabled = BendingMomentMwButtonMenu.IsEnabled = HaveMnvinBeams;
                    AxialStiffnessButtonMenu.IsEnabled = HaveEIinBeams;
                    // HasDisplacements is true in this branch, so both palette radio buttons
                    // always end up enabled.
                    RbNormCols.IsEnabled = RbInvCols.IsEnabled = HaveMnvinBeams || HaveEIinBeams || HasDisplacements;
                    // In 2D, Vy, My and Mw, just enabled from HaveMnvinBeams, are switched off
                    // again, and a single bending stiffness entry follows HaveEIinBeams. In 3D
                    // that single entry is off, and the Y and Z stiffness entries follow
                    // HaveEIinBeams instead.
                    if (NDim == 2)
                    {
                        ShearForceVyButtonMenu.IsEnabled = BendingMomentMyButtonMenu.IsEnabled = BendingMomentMwButtonMenu.IsEnabled = false;
                        BendingStiffnessButtonMenu.IsEnabled = HaveEIinBeams;
                        BendingStiffnessZButtonMenu.IsEnabled = BendingStiffnessYButtonMenu.IsEnabled = false;
                    }
                    else
                    {
                        BendingStiffnessButtonMenu.IsEnabled = false;
                        BendingStiffnessYButtonMenu.IsEnabled = BendingStiffnessZButtonMenu.IsEnabled = HaveEIinBeams;
                    }
                    MembraneForceNxButtonMenu.IsEnabled = MembraneForceNyButtonMenu.IsEnabled = MembraneForceNxyButtonMenu.IsEnabled = MembraneForceN1ButtonMenu.IsEnabled = MembraneForceN2ButtonMenu.IsEnabled = MembraneForceN1N2ButtonMenu.IsEnabled = HavePrnnxShell;
                    BendingForceMxButtonMenu.IsEnabled = BendingForceMyButtonMenu.IsEnabled = BendingForceMxyButtonMenu.IsEnabled = BendingForceM1ButtonMenu.IsEnabled = BendingForceM2ButtonMenu.IsEnabled = BendingForceM1M2ButtonMenu.IsEnabled = HavePrnmxShell;
                    TrussAxialForceNxButtonMenu.IsEnabled = HaveNinTrusses;
                    SpringAxialForceNxButtonMenu.IsEnabled = SpringPressureNxButtonMenu.IsEnabled = HaveNinSprings;

                    // Displacements: dispOptions
                    Times.Items.Clear();
                    // Times and DispOptions depend on StepsDisp having entries. With none,
                    // DispOptions stays null and disp.safircfg is skipped. StressOptions,
                    // NGSSDOptions and ForcesOptions below are created in every case, the first
                    // two from the same StepsDisp list.
                    if (StepsDisp.Count > 0)
                    {
                        foreach (Common.StepDisp sd in StepsDisp) Times.Items.Add(sd.Time);
                        Times.SelectedIndex = 0;
                        DispOptions = new dispOptions(StepsDisp);
                        OptionPan.Children.Add(DispOptions);
                        DispOptions.apply.Click += applyDispOptions_Click;
                        DispOptions.save.Click  += DisplacementSaveUserConfig;
                    }

                    StressOptions = new stressOptions(StepsDisp);
                    StressOptions.GroupName.Header = "Forces, Moments and Stiffness";
                    OptionPan.Children.Add(StressOptions);
                    StressOptions.apply.Click += applyStressOptions_Click;
                    StressOptions.save.Click  += StressSaveUserConfig;

                    NGSSDOptions = new ngssdOptions(StepsDisp);
                    NGSSDOptions.GroupName.Header = "Shell Stresses, Strains and Damages";
                    OptionPan.Children.Add(NGSSDOptions);
                    NGSSDOptions.apply.Click += applyNGSSDOptions_Click;

                    // Forces: stresses
                    ForcesOptions = new forcesOptions();
                    OptionPan.Children.Add(ForcesOptions);
                    ForcesOptions.apply.Click += applyForcesOptions_Click;
                    ForcesOptions.save.Click  += ForcesSaveUserConfig;

                    // LABels: all
                    LabelsPanel.Visibility = Visibility.Visible;
                    // Labels and the pick mode cover both nodes and elements here, the widest set
                    // of any branch.
                    LabelsDisp.Visibility  = AllElems.Visibility = Visibility.Visible;
                    AddValues.Content      = "Pick node/element";
                    AddValues.IsChecked    = false;

                    // CHArts: show charts
                    ChartsButton.IsEnabled = true;
                    ChartsButton.Visibility = Visibility.Visible;
                    TimeSteps.Visibility    = Visibility.Visible;

                    BtInitialConf.IsChecked = true;
                    BtDispConf.IsChecked    = false;
                    AddMenusLoads(contextMenuLoads);
                    break;
                    #endregion
                #endregion
                // ###################################################
                #region Slang 2D General
                case Common.Scenario.None:
                    // No results are loaded. In the common toolbar, only file open (with or
                    // without results), clear, save, preview, print and separators stay enabled,
                    // and those items keep their visibility. Every other toolbar is hidden, and
                    // its items are hidden and disabled, except separators, which stay enabled.
                    HasDisplacements = false;

                    SwitchDisp.IsChecked = false;

                    Times.Items.Clear();

                    foreach (FrameworkElement item in ToolBarCommonTools.Items)
                        item.IsEnabled = (item.Equals(FileOpen)
                            || item.Equals(FileOpenNoResults)
                            || item.Equals(Clear)
                            || item.Equals(SaveMenuButton)
                            || item.Equals(PreviewMenuButton)
                            || item.Equals(PrintMenuButton)
                            || item is Separator);
                    ToolBarModel.Visibility = Visibility.Hidden;
                    foreach (FrameworkElement item in ToolBarModel.Items)
                    {
                        item.IsEnabled = item is Separator;
                        item.Visibility = Visibility.Hidden;
                    }
                    ToolBarConfiguration.Visibility = Visibility.Hidden;
                    foreach (FrameworkElement item in ToolBarConfiguration.Items)
                    {
                        item.IsEnabled = item is Separator;
                        item.Visibility = Visibility.Hidden;
                    }
                    ToolBarResults.Visibility = Visibility.Hidden;
                    foreach (FrameworkElement item in ToolBarResults.Items)
                    {
                        item.IsEnabled = item is Separator;
                        item.Visibility = Visibility.Hidden;
                    }
                    ToolBarLabels.Visibility = Visibility.Hidden;
                    foreach (FrameworkElement item in ToolBarLabels.Items)
                    {
                        item.IsEnabled = item is Separator;
                        item.Visibility = Visibility.Hidden;
                    }
                    ToolBarVectors.Visibility = Visibility.Hidden;

                    // Section and the viewport context menu are hidden, and neither configuration
                    // toggle is checked.
                    Section.Visibility = DiamondViewport0.ContextMenu.Visibility = Visibility.Hidden;
                    BtInitialConf.IsChecked = false;
                    BtDispConf.IsChecked = false;
                    break;
                #endregion
                // ###################################################
            }

            #region .safircfg

            // default config is "Global", even in case the file is not found
            try
            {
                // Directory.CreateDirectory returns the existing folder when Configs already
                // exists and creates it otherwise. The path is relative, so it resolves against
                // the process working directory. If this fails, the outer catch leaves every panel
                // with its constructed defaults.
                DirectoryInfo configDirectory = Directory.CreateDirectory("Configs");
                if (configDirectory != null)
                {
                    if (DispOptions != null)
                    {
                        // Each panel has its own try, so a missing file, a short file or an
                        // unparsable line skips only that panel, and values assigned before the
                        // failing line stay applied. bool.Parse accepts True or False in any
                        // letter case. double.Parse and int.Parse use the current culture, so the
                        // file's decimal separator must match it.
                        try
                        {
                            string[] values = File.ReadAllLines(Path.Combine(configDirectory.FullName, "disp.safircfg"));
                            if (bool.Parse(values[0]))
                            {
                                DispOptions.user.IsChecked = true;
                                DispOptions.dudMax.Value = double.Parse(values[2]);
                                DispOptions.dudMin.Value = double.Parse(values[3]);
                            }
                            else
                            {
                                DispOptions.auto.IsChecked = true;
                            }
                            // UserMax and UserMin are stored whether or not user mode was saved.
                            // The dudMax and dudMin controls are set only when the file asks for
                            // user mode.
                            DispOptions.UserMax        = double.Parse(values[2]);
                            DispOptions.UserMin        = double.Parse(values[3]);
                            DispOptions.nbColors.Value = int.Parse(values[1]);
                            DispOptions.typePlot.SelectedIndex     = int.Parse(values[4]);
                            DispOptions.typeComb.SelectedIndex     = int.Parse(values[5]);
                        }
                        catch { }
                    }

                    // Same layout as disp.safircfg without the combination line; a sixth line, if
                    // present, is ignored.
                    if (StressOptions != null)
                    {
                        try
                        {
                            string[] values = File.ReadAllLines(Path.Combine(configDirectory.FullName, "stresses.safircfg"));
                            if (bool.Parse(values[0]))
                            {
                                StressOptions.user.IsChecked = true;
                                StressOptions.dudMax.Value    = double.Parse(values[2]);
                                StressOptions.dudMin.Value    = double.Parse(values[3]);
                            }
                            else
                            {
                                StressOptions.auto.IsChecked = true;
                            }
                            StressOptions.UserMax        = double.Parse(values[2]);
                            StressOptions.UserMin        = double.Parse(values[3]);
                            StressOptions.nbColors.Value = int.Parse(values[1]);
                            StressOptions.typePlot.SelectedIndex     = int.Parse(values[4]);
                        }
                        catch { }
                    }

                    if (ForcesOptions != null)
                    {
                        try
                        {
                            int stepValues = 0;
                            string[] values = File.ReadAllLines(Path.Combine(configDirectory.FullName, "forces.safircfg"));
                            ForcesOptions.PonctLoads_N.Value          = double.Parse(values[stepValues++]);
                            ForcesOptions.LinDistLoads_Nm.Value       = double.Parse(values[stepValues++]);
                            ForcesOptions.SurfDistLoad_Nmsquare.Value = double.Parse(values[stepValues++]);
                            ForcesOptions.React_N.Value               = double.Parse(values[stepValues++]);
                            ForcesOptions.ForceDiag_N.Value           = double.Parse(values[stepValues++]);
                            ForcesOptions.StiffDiag_N.Value           = double.Parse(values[stepValues++]);
                            ForcesOptions.BendMomDiag_Nm.Value        = double.Parse(values[stepValues++]);
                            ForcesOptions.StiffMomDiag_Nm2.Value      = double.Parse(values[stepValues++]);
                            ForcesOptions.SpringForce_kN.Value        = double.Parse(values[stepValues++]);
                            ForcesOptions.SpringPress_Nmsquare.Value  = double.Parse(values[stepValues++]);
                            ForcesOptions.MembForc_kNm.Value          = double.Parse(values[stepValues++]);
                            ForcesOptions.BendForc_kNmm.Value         = double.Parse(values[stepValues]);
                        }
                        catch { }
                    }

                    // temp.safircfg uses the five-line layout. It applies to whichever branch
                    // created ThermOptions: OldTemperat, Temperature or Mechanical.
                    if (ThermOptions != null)
                    {
                        try
                        {
                            string[] values = File.ReadAllLines(Path.Combine(configDirectory.FullName, "temp.safircfg"));
                            if (bool.Parse(values[0]))
                            {
                                ThermOptions.user.IsChecked = true;
                                ThermOptions.dudMax.Value    = double.Parse(values[2]);
                                ThermOptions.dudMin.Value    = double.Parse(values[3]);
                            }
                            else
                            {
                                ThermOptions.auto.IsChecked = true;
                            }
                            ThermOptions.UserMax        = double.Parse(values[2]);
                            ThermOptions.UserMin        = double.Parse(values[3]);
                            ThermOptions.nbColors.Value = int.Parse(values[1]);
                            ThermOptions.typePlot.SelectedIndex     = int.Parse(values[4]);
                        }
                        catch { }
                    }

                    // warp.safircfg is read only for Torsion runs with warping values, the only
                    // case that creates WarpingOptions.
                    if (WarpingOptions != null)
                    {
                        try
                        {
                            string[] values = File.ReadAllLines(Path.Combine(configDirectory.FullName, "warp.safircfg"));
                            if (bool.Parse(values[0]))
                            {
                                WarpingOptions.user.IsChecked = true;
                                WarpingOptions.dudMax.Value    = double.Parse(values[2]);
                                WarpingOptions.dudMin.Value    = double.Parse(values[3]);
                            }
                            else
                            {
                                WarpingOptions.auto.IsChecked = true;
                            }
                            WarpingOptions.UserMax        = double.Parse(values[2]);
                            WarpingOptions.UserMin        = double.Parse(values[3]);
                            WarpingOptions.nbColors.Value = int.Parse(values[1]);
                            WarpingOptions.typePlot.SelectedIndex     = int.Parse(values[4]);
                        }
                        catch { }
                    }

                    // Each fibre result type has its own file, read only when the matching flag
                    // created its panel in the fibre branch.
                    if (FiberStressesOptions != null)
                    {
                        try
                        {
                            string[] values = File.ReadAllLines(Path.Combine(configDirectory.FullName, "fiberStresses.safircfg"));
                            if (bool.Parse(values[0]))
                            {
                                FiberStressesOptions.user.IsChecked = true;
                                FiberStressesOptions.dudMax.Value    = double.Parse(values[2]);
                                FiberStressesOptions.dudMin.Value    = double.Parse(values[3]);
                            }
                            else
                            {
                                FiberStressesOptions.auto.IsChecked = true;
                            }
                            FiberStressesOptions.UserMax        = double.Parse(values[2]);
                            FiberStressesOptions.UserMin        = double.Parse(values[3]);
                            FiberStressesOptions.nbColors.Value = int.Parse(values[1]);
                            FiberStressesOptions.typePlot.SelectedIndex     = int.Parse(values[4]);
                        }
                        catch { }
                    }

                    if (FiberStrainsOptions != null)
                    {
                        try
                        {
                            string[] values = File.ReadAllLines(Path.Combine(configDirectory.FullName, "fiberStrains.safircfg"));
                            if (bool.Parse(values[0]))
                            {
                                FiberStrainsOptions.user.IsChecked = true;
                                FiberStrainsOptions.dudMax.Value    = double.Parse(values[2]);
                                FiberStrainsOptions.dudMin.Value    = double.Parse(values[3]);
                            }
                            else
                            {
                                FiberStrainsOptions.auto.IsChecked = true;
                            }
                            FiberStrainsOptions.UserMax        = double.Parse(values[2]);
                            FiberStrainsOptions.UserMin        = double.Parse(values[3]);
                            FiberStrainsOptions.nbColors.Value = int.Parse(values[1]);
                            FiberStrainsOptions.typePlot.SelectedIndex     = int.Parse(values[4]);
                        }
                        catch { }
                    }

                    if (FiberModulusOptions != null)
                    {
                        try
                        {
                            string[] values = File.ReadAllLines(Path.Combine(configDirectory.FullName, "fiberMod.safircfg"));
                            if (bool.Parse(values[0]))
                            {
                                FiberModulusOptions.user.IsChecked = true;
                                FiberModulusOptions.dudMax.Value    = double.Parse(values[2]);
                                FiberModulusOptions.dudMin.Value    = double.Parse(values[3]);
                            }
                            else
                            {
                                FiberModulusOptions.auto.IsChecked = true;
                            }
                            FiberModulusOptions.UserMax        = double.Parse(values[2]);
                            FiberModulusOptions.UserMin        = double.Parse(values[3]);
                            FiberModulusOptions.nbColors.Value = int.Parse(values[1]);
                            FiberModulusOptions.typePlot.SelectedIndex     = int.Parse(values[4]);
                        }
                        catch { }
                    }
                }
            }
            catch (Exception) { }
            #endregion

            // With neither shells nor solids, ContourButton and MeshButton are hidden whatever the
            // scenario. The worker thread below still toggles ContourButton.IsEnabled, which does
            // not change this visibility.
            if (NbSolids == 0 && NbShells == 0)
            {
                ContourButton.Visibility = Visibility.Hidden;
                MeshButton.Visibility    = Visibility.Hidden;
            }

            // hide axes by default if no 1D elems
            if (NbBeams == 0 && NbShells == 0)
            {
                // This runs after the switch, so it overrides the Mechanical branch's visible
                // AxesButton when the model has no beams and no shells.
                AxesButton.Visibility = Visibility.Hidden;
            }

            // A model counts as having results only when the data list its scenario uses is
            // non-empty; None always counts as having none. For Temperature with multiple sections
            // only SecsTemp is counted, not the steps inside its sections. A Mechanical file with
            // no StepsDisp entries, for example, gives false.
            if ( (TypeScenario == Common.Scenario.Torsion && Warpings.Count < 1)
             || (TypeScenario == Common.Scenario.OldTemperat && StepsTempOld.Count < 1)
             || (TypeScenario == Common.Scenario.Temperature && NumberSections == Common.NumberSections.Single && StepsTemp.Count < 1)
             || (TypeScenario == Common.Scenario.Temperature && NumberSections == Common.NumberSections.Multiple && (SecsTemp.Count < 1))
             || (TypeScenario == Common.Scenario.Mechanical && StepsDisp.Count < 1)
             || (TypeScenario == Common.Scenario.StressesStrainsOrModulusInFibers && StepsValuesInFibers.Count < 1)
             || TypeScenario == Common.Scenario.None
            ) modelWithResults = false;
            else modelWithResults = true;

            // This runs after the switch, so an empty result set hides the Configuration, Results
            // and Labels toolbars even where the branch had shown them. Results and Labels items
            // are also disabled and hidden; Configuration items are left as the branch set them.
            if (!modelWithResults)
            {
                ToolBarConfiguration.Visibility = Visibility.Hidden;

                ToolBarResults.Visibility = Visibility.Hidden;
                foreach (FrameworkElement item in ToolBarResults.Items)
                {
                    item.IsEnabled = false;
                    item.Visibility = Visibility.Hidden;
                }

                ToolBarLabels.Visibility = Visibility.Hidden;
                foreach (FrameworkElement item in ToolBarLabels.Items)
                {
                    item.IsEnabled = false;
                    item.Visibility = Visibility.Hidden;
                }
            }

            #region Set visibility booleans for showing or not specific geometries

            // Each collection receives the indices 0 to count minus one, with Add called once per
            // index; NbBeams of 3 adds 0, 1 and 2 to BeamsAdded.
            int i = 0;

            for (i = 0; i < NbNodes; i++) NodesAdded.Add(i);
            for (i = 0; i < NbBeams; i++) BeamsAdded.Add(i);
            for (i = 0; i < NbShells; i++) ShellsAdded.Add(i);
            for (i = 0; i < NbSprings; i++) SpringsAdded.Add(i);
            for (i = 0; i < NbTrusses; i++) TrussesAdded.Add(i);
            for (i = 0; i < NbSolids; i++) SolidsAdded.Add(i);

            // Each SortedSet copies the names into a sorted, duplicate-free set, so IPE, HEA, IPE
            // becomes HEA, IPE. Each assignment replaces the previous set.
            BeamGeoPropAdded = new SortedSet<string>(BeamSectionTypeNames);
            TrussGeoPropAdded = new SortedSet<string>(TrussSectionTypeNames);
            ShellGeoPropAdded = new SortedSet<string>(ShellSectionTypeNames);
            MaterialsAdded = new SortedSet<string>(Materials);

            // NodesVisible is replaced by a new list of NbNodes true values. Element visibility
            // lives on each element's Visible property instead. Indexing up to each count requires
            // Beams, Shells, Solids, Trusses and Springs to hold at least that many entries.
            NodesVisible = new List<bool>(NbNodes);
            for (i = 0; i < NbNodes; i++)   NodesVisible.Add(true);
            for (i = 0; i < NbBeams; i++)   Beams[i].Visible = true;
            for (i = 0; i < NbShells; i++)  Shells[i].Visible = true;
            for (i = 0; i < NbSolids; i++)  Solids[i].Visible = true;
            for (i = 0; i < NbTrusses; i++) Trusses[i].Visible = true;
            for (i = 0; i < NbSprings; i++) Springs[i].Visible = true;
            #endregion
            // ComputeFaces runs on a worker thread, off the UI thread. Dispatcher.Invoke runs each
            // button change on the UI thread and waits for it. ContourButton is therefore disabled
            // before Faces is computed and enabled again only after Faces is assigned, so its
            // enabled state signals that Faces is ready. IsBackground lets the process exit
            // without waiting for this thread. An exception from ComputeFaces is not caught in
            // this lambda, so ContourButton is then not re-enabled.
            Thread forSolids = new Thread(new ThreadStart(() => {
                this.Dispatcher.Invoke(new Action(() => { ContourButton.IsEnabled = false; }));
                Thread.CurrentThread.IsBackground = true;
                Faces = ComputeFaces();
                this.Dispatcher.Invoke(new Action(() => { ContourButton.IsEnabled = true; }));
            }));
            // Start returns at once, so InitForm can finish while Faces is still being computed.
            // Code that reads Faces before ContourButton is re-enabled may see its previous value.
            forSolids.Start();
        }
    }
}
