/*
 * Builds the whole main window in code: a three-row grid holding the menu bar, a tray of six
 * toolbars and a content area split into the drawing zone and a tabbed tool pane, with each
 * control hooked to its event handlers as it is created. InitializeComponent runs the builders in
 * a fixed order, because each one adds to containers made by an earlier one, and the last one,
 * MirrorToolbarItems, links fields that the earlier ones filled. Many commands exist up to three
 * times: as a toolbar toggle or check item, a main menu item and a viewport context menu item.
 * Only the toolbar control carries the Checked and Unchecked handlers; the menu copies are tied to
 * it by data binding for IsChecked, IsEnabled and Visibility. Small static helpers create the
 * controls and add items and children in the order listed, which is also the order they appear on
 * screen.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Diamond
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Builds the window layout and wires the controls to their handlers
        /// </summary>
        public void InitializeComponent()
        {
            MouseWheel += Window_MouseWheel;
            KeyDown += Diamond_KeyDown;
            KeyUp += Diamond_KeyUp;
            Loaded += WindowLoaded;
            Closed += Window_Closed;

            MainGrid = new Grid();
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            Content = MainGrid;

            BuildMainMenu();
            BuildToolbars();
            BuildViewableZone();
            BuildTools();
            MirrorToolbarItems();
        }

        #region Main menu

        /// <summary>
        /// Fills row 0 of MainGrid, so it needs the grid that InitializeComponent creates just
        /// before the call. The Plot and Results items are made here without handlers.
        /// MirrorToolbarItems later makes them checkable and binds them to their toolbar twins,
        /// which do not exist yet when this method runs.
        /// </summary>
        private void BuildMainMenu()
        {
            MyMenu = new Menu();
            // Row 0 of MainGrid is Auto height, so the menu bar takes only the height it needs and
            // leaves the rest to the toolbars and the content row.
            Grid.SetRow(MyMenu, 0);
            MainGrid.Children.Add(MyMenu);

            //File
            OpenMenuItem = NewMenuItem("Open...", openMenuItem_Click);
            // Each File item wired here has a toolbar button in BuildToolbars hooked to the same
            // handler, so both paths run the same code. Menu and toolbar hold separate control
            // instances because a WPF element can have only one parent.
            OpenFileWithoutResultsMenuItem = NewMenuItem("Open without results...", openFileWithoutResultsMenuItem_Click);
            SaveMenuItem = NewMenuItem("Save", saveMenuButton_Click);
            BuildAnimationMenuItem = NewMenuItem("Build animation", buildAnimation_Click);
            PageSetupMenuItem = NewMenuItem("Page setup...", pageSetupMenuItem_Click);
            PrintPreviewMenuItem = NewMenuItem("Print preview", printPreviewMenuItem_Click);
            PrintMenuItem = NewMenuItem("Print", printMenuItem_Click);
            // The ten recent-file slots get the headers 1 to 10 and one handler each, so slot
            // File3 always calls file3_Click. Their place in the File menu, between Print and
            // Exit, is set by the AddItems call below.
            File0 = NewMenuItem("1", file0_Click);
            File1 = NewMenuItem("2", file1_Click);
            File2 = NewMenuItem("3", file2_Click);
            File3 = NewMenuItem("4", file3_Click);
            File4 = NewMenuItem("5", file4_Click);
            File5 = NewMenuItem("6", file5_Click);
            File6 = NewMenuItem("7", file6_Click);
            File7 = NewMenuItem("8", file7_Click);
            File8 = NewMenuItem("9", file8_Click);
            File9 = NewMenuItem("10", file9_Click);
            // Collapsed rather than Hidden, so an empty slot takes no room in the File menu; a
            // Hidden item would still leave a blank row.
            foreach (MenuItem file in new[] { File0, File1, File2, File3, File4, File5, File6, File7, File8, File9 })
                file.Visibility = Visibility.Collapsed; //ApplySettings shows one item for each recent file
            ExitMenuItem = NewMenuItem("Exit", exitMenuItem_Click);
            // Made with the one-argument NewMenuItem, so it has no Click handler and serves only
            // as the parent of the File submenu.
            FileMenuItem = NewMenuItem("File");
            // The argument order is the on-screen order of the File menu, which is why the
            // recent-file slots sit below Print and above Exit.
            AddItems(FileMenuItem, OpenMenuItem, OpenFileWithoutResultsMenuItem, SaveMenuItem, BuildAnimationMenuItem,
                PageSetupMenuItem, PrintPreviewMenuItem, PrintMenuItem, File0, File1, File2, File3, File4, File5, File6,
                File7, File8, File9, ExitMenuItem);

            //Edit
            ClearMenuItem = NewMenuItem("Clear", clear_Click);
            CopyMenuItem = NewMenuItem("Copy", copyMenuItem_Click);
            EditMenuItem = NewMenuItem("Edit");
            AddItems(EditMenuItem, ClearMenuItem, CopyMenuItem);

            //Display
            ZoomPreviousMenuItem = NewMenuItem("Zoom previous", zoomPreviousMenuItem_Click);
            ZoomExtentsMenuItem = NewMenuItem("Zoom extents", zoomAllMenuItem_Click);
            // Spy is checkable, but this method attaches no handler and MirrorToolbarItems gives
            // it no twin, so a click only flips its own IsChecked.
            SpyMenuItem = new MenuItem { Header = "Spy", IsCheckable = true };
            DisplayMenuItem = NewMenuItem("Display");
            AddItems(DisplayMenuItem, ZoomPreviousMenuItem, ZoomExtentsMenuItem, SpyMenuItem);

            //Plot
            NodesMenuItem = NewMenuItem("Nodes");
            SolidsMenuItem = NewMenuItem("Solids");
            ElementsMenuAll = NewMenuItem("All");
            // The separator has no binding of its own. It hides only because its parent submenu,
            // ElementsMenuItem, follows the Visibility of ElementsPanel.
            SepElemMenu = new Separator();
            // This menu lists Springs before Solids, while the toolbar dropdown lists Solids
            // before Springs. Mirror pairs items by field, not by position, so each menu keeps its
            // own order.
            ElementsMenuBeams = NewMenuItem("Beams");
            ElementsMenuTrusses = NewMenuItem("Trusses");
            ElementsMenuShells = NewMenuItem("Shells");
            ElementsMenuSprings = NewMenuItem("Springs");
            ElementsMenuSolids = NewMenuItem("Solids");
            ElementsMenuItem = NewMenuItem("Elements");
            AddItems(ElementsMenuItem, ElementsMenuAll, SepElemMenu, ElementsMenuBeams, ElementsMenuTrusses,
                ElementsMenuShells, ElementsMenuSprings, ElementsMenuSolids);
            SameMenuItem = NewMenuItem("Same");
            LFiresMenuItem = NewMenuItem("Fires");
            LocalAxesMenuItem = NewMenuItem("Local axes");
            FrontiersMenuItem = NewMenuItem("Frontiers");
            ContourMenuItem = NewMenuItem("Contour");
            VoidsMenuItem = NewMenuItem("Voids");
            MeshMenuItem = NewMenuItem("Mesh");
            // Labelled Imposed DOF here, this item is bound in MirrorToolbarItems to
            // SupportsButton, the Supports toggle of the Model toolbar.
            ImposedDofMenuItem = NewMenuItem("Imposed DOF");
            RelaxatoinsMenuItem = NewMenuItem("Relaxations");
            // LoadsMainMenu gets no children and no handler in this method. MirrorToolbarItems
            // only ties its Visibility to LoadsPanel through ShowWith.
            LoadsMainMenu = NewMenuItem("Loads");
            ReactionsXyzMainMenu = NewMenuItem("XYZ");
            ReactionsXMainMenu = NewMenuItem("X");
            ReactionsYMainMenu = NewMenuItem("Y");
            ReactionsZMainMenu = NewMenuItem("Z");
            ReactionsNetMainMenu = NewMenuItem("Net");
            // Reactions is a plain parent. Its five leaves are mirrored to the check items of the
            // Reactions toolbar dropdown, and the submenu as a whole shows and hides with
            // ReactionsPanel.
            ReactionsMainMenu = NewMenuItem("Reactions");
            AddItems(ReactionsMainMenu, ReactionsXyzMainMenu, ReactionsXMainMenu, ReactionsYMainMenu, ReactionsZMainMenu,
                ReactionsNetMainMenu);
            PlotMenuItem = NewMenuItem("Plot");
            AddItems(PlotMenuItem, NodesMenuItem, SolidsMenuItem, ElementsMenuItem, SameMenuItem, LFiresMenuItem,
                LocalAxesMenuItem, FrontiersMenuItem, ContourMenuItem, VoidsMenuItem, MeshMenuItem, ImposedDofMenuItem,
                RelaxatoinsMenuItem, LoadsMainMenu, ReactionsMainMenu);

            //Results
            TemperatureMainMenu = NewMenuItem("Temperature");
            MinTemperaturesBSMainMenu = NewMenuItem("Minimum");
            MaxTemperaturesBSMainMenu = NewMenuItem("Maximum");
            MeanTemperaturesBSMainMenu = NewMenuItem("Mean");
            TemperaturesBSMainMenu = NewMenuItem("Temperatures");
            AddItems(TemperaturesBSMainMenu, MinTemperaturesBSMainMenu, MaxTemperaturesBSMainMenu, MeanTemperaturesBSMainMenu);
            DisplacementsMainMenu = NewMenuItem("Displacements");
            WarpingMainMenu = NewMenuItem("Warping");
            FiberStressesMainMenu = NewMenuItem("Fiber stresses");
            FiberStrainsMainMenu = NewMenuItem("Fiber strains");
            FiberModulusMainMenu = NewMenuItem("Fiber modulus");

            // These 25 items mirror the 25 check items of the Stresses toolbar dropdown one to
            // one. The order differs slightly: Axial force Nx comes first here, Axial stiffness
            // first in the toolbar. Pairing is by field, so either menu can be reordered alone.
            AxialForceNxButtonMainMenu = NewMenuItem("Axial force Nx");
            AxialStiffnessButtonMainMenu = NewMenuItem("Axial stiffness");
            BendingStiffnessButtonMainMenu = NewMenuItem("Bending stiffness");
            BendingStiffnessYButtonMainMenu = NewMenuItem("Bending stiffness Y");
            BendingStiffnessZButtonMainMenu = NewMenuItem("Bending stiffness Z");
            ShearForceVzButtonMainMenu = NewMenuItem("Shear force Vz");
            BendingMomentMzButtonMainMenu = NewMenuItem("Bending moment Mz");
            ShearForceVyButtonMainMenu = NewMenuItem("Shear force Vy");
            BendingMomentMyButtonMainMenu = NewMenuItem("Bending moment My");
            BendingMomentMwButtonMainMenu = NewMenuItem("Bending moment Mw");
            TrussAxialForceNxButtonMainMenu = NewMenuItem("Truss axial force Nx");
            SpringAxialForceNxButtonMainMenu = NewMenuItem("Spring axial force Nx");
            SpringPressureNxButtonMainMenu = NewMenuItem("Spring pressure Nx");
            MembraneForceNxButtonMainMenu = NewMenuItem("Membrane force Nx");
            MembraneForceNyButtonMainMenu = NewMenuItem("Membrane force Ny");
            MembraneForceNxyButtonMainMenu = NewMenuItem("Membrane force Nxy");
            MembraneForceN1ButtonMainMenu = NewMenuItem("Membrane force N1");
            MembraneForceN2ButtonMainMenu = NewMenuItem("Membrane force N2");
            MembraneForceN1N2ButtonMainMenu = NewMenuItem("Membrane force N1 N2");
            BendingForceMxButtonMainMenu = NewMenuItem("Bending force Mx");
            BendingForceMyButtonMainMenu = NewMenuItem("Bending force My");
            BendingForceMxyButtonMainMenu = NewMenuItem("Bending force Mxy");
            BendingForceM1ButtonMainMenu = NewMenuItem("Bending force M1");
            BendingForceM2ButtonMainMenu = NewMenuItem("Bending force M2");
            BendingForceM1M2ButtonMainMenu = NewMenuItem("Bending force M1 M2");
            // The Stresses submenu as a whole follows the Visibility of the Stresses WrapPanel
            // through ShowWith. Hiding that panel hides the submenu even while the leaves' own
            // twins stay visible.
            StressMainMenu = NewMenuItem("Stresses");
            AddItems(StressMainMenu, AxialForceNxButtonMainMenu, AxialStiffnessButtonMainMenu, BendingStiffnessButtonMainMenu,
                BendingStiffnessYButtonMainMenu, BendingStiffnessZButtonMainMenu, ShearForceVzButtonMainMenu,
                BendingMomentMzButtonMainMenu, ShearForceVyButtonMainMenu, BendingMomentMyButtonMainMenu,
                BendingMomentMwButtonMainMenu, TrussAxialForceNxButtonMainMenu, SpringAxialForceNxButtonMainMenu,
                SpringPressureNxButtonMainMenu, MembraneForceNxButtonMainMenu, MembraneForceNyButtonMainMenu,
                MembraneForceNxyButtonMainMenu, MembraneForceN1ButtonMainMenu, MembraneForceN2ButtonMainMenu,
                MembraneForceN1N2ButtonMainMenu, BendingForceMxButtonMainMenu, BendingForceMyButtonMainMenu,
                BendingForceMxyButtonMainMenu, BendingForceM1ButtonMainMenu, BendingForceM2ButtonMainMenu,
                BendingForceM1M2ButtonMainMenu);

            // Thirty NG stress items, in the same order as the NGStresses toolbar dropdown. Each
            // Eps and Sigma quantity and each Rebars quantity has mean, max and min; the two
            // damage quantities and APS have only mean and max: 6×3 + 3×2 + 2×3 = 30.
            NGSSDEpsXMeanButtonMainMenu = NewMenuItem("Eps X mean");
            NGSSDEpsXMaxButtonMainMenu = NewMenuItem("Eps X max");
            NGSSDEpsXMinButtonMainMenu = NewMenuItem("Eps X min");
            NGSSDEpsYMeanButtonMainMenu = NewMenuItem("Eps Y mean");
            NGSSDEpsYMaxButtonMainMenu = NewMenuItem("Eps Y max");
            NGSSDEpsYMinButtonMainMenu = NewMenuItem("Eps Y min");
            NGSSDEpsXYMeanButtonMainMenu = NewMenuItem("Eps XY mean");
            NGSSDEpsXYMaxButtonMainMenu = NewMenuItem("Eps XY max");
            NGSSDEpsXYMinButtonMainMenu = NewMenuItem("Eps XY min");
            NGSSDSigmaXMeanButtonMainMenu = NewMenuItem("Sigma X mean");
            NGSSDSigmaXMaxButtonMainMenu = NewMenuItem("Sigma X max");
            NGSSDSigmaXMinButtonMainMenu = NewMenuItem("Sigma X min");
            NGSSDSigmaYMeanButtonMainMenu = NewMenuItem("Sigma Y mean");
            NGSSDSigmaYMaxButtonMainMenu = NewMenuItem("Sigma Y max");
            NGSSDSigmaYMinButtonMainMenu = NewMenuItem("Sigma Y min");
            NGSSDSigmaXYMeanButtonMainMenu = NewMenuItem("Sigma XY mean");
            NGSSDSigmaXYMaxButtonMainMenu = NewMenuItem("Sigma XY max");
            NGSSDSigmaXYMinButtonMainMenu = NewMenuItem("Sigma XY min");
            NGSSDTractDMeanButtonMainMenu = NewMenuItem("Tension damage mean");
            NGSSDTractDMaxButtonMainMenu = NewMenuItem("Tension damage max");
            NGSSDCompDMeanButtonMainMenu = NewMenuItem("Compression damage mean");
            NGSSDCompDMaxButtonMainMenu = NewMenuItem("Compression damage max");
            NGSSDAPSMeanButtonMainMenu = NewMenuItem("APS mean");
            NGSSDAPSMaxButtonMainMenu = NewMenuItem("APS max");
            NGSSDRebarsSAMeanButtonMainMenu = NewMenuItem("Rebars SA mean");
            NGSSDRebarsSAMaxButtonMainMenu = NewMenuItem("Rebars SA max");
            NGSSDRebarsSAMinButtonMainMenu = NewMenuItem("Rebars SA min");
            NGSSDRebarsSEMeanButtonMainMenu = NewMenuItem("Rebars SE mean");
            NGSSDRebarsSEMaxButtonMainMenu = NewMenuItem("Rebars SE max");
            NGSSDRebarsSEMinButtonMainMenu = NewMenuItem("Rebars SE min");
            NGStressMainMenu = NewMenuItem("NG stresses");
            AddItems(NGStressMainMenu, NGSSDEpsXMeanButtonMainMenu, NGSSDEpsXMaxButtonMainMenu, NGSSDEpsXMinButtonMainMenu,
                NGSSDEpsYMeanButtonMainMenu, NGSSDEpsYMaxButtonMainMenu, NGSSDEpsYMinButtonMainMenu,
                NGSSDEpsXYMeanButtonMainMenu, NGSSDEpsXYMaxButtonMainMenu, NGSSDEpsXYMinButtonMainMenu,
                NGSSDSigmaXMeanButtonMainMenu, NGSSDSigmaXMaxButtonMainMenu, NGSSDSigmaXMinButtonMainMenu,
                NGSSDSigmaYMeanButtonMainMenu, NGSSDSigmaYMaxButtonMainMenu, NGSSDSigmaYMinButtonMainMenu,
                NGSSDSigmaXYMeanButtonMainMenu, NGSSDSigmaXYMaxButtonMainMenu, NGSSDSigmaXYMinButtonMainMenu,
                NGSSDTractDMeanButtonMainMenu, NGSSDTractDMaxButtonMainMenu, NGSSDCompDMeanButtonMainMenu,
                NGSSDCompDMaxButtonMainMenu, NGSSDAPSMeanButtonMainMenu, NGSSDAPSMaxButtonMainMenu,
                NGSSDRebarsSAMeanButtonMainMenu, NGSSDRebarsSAMaxButtonMainMenu, NGSSDRebarsSAMinButtonMainMenu,
                NGSSDRebarsSEMeanButtonMainMenu, NGSSDRebarsSEMaxButtonMainMenu, NGSSDRebarsSEMinButtonMainMenu);

            // Charts is the only Results leaf that runs a Click handler itself,
            // chartsButton_Click, the same one as the toolbar ChartsButton. It is not mirrored; it
            // only shows or hides with that button.
            ChartsMainMenu = NewMenuItem("Charts", chartsButton_Click);
            ResultsMenuItem = NewMenuItem("Results");
            AddItems(ResultsMenuItem, TemperatureMainMenu, TemperaturesBSMainMenu, DisplacementsMainMenu, WarpingMainMenu,
                FiberStressesMainMenu, FiberStrainsMainMenu, FiberModulusMainMenu, StressMainMenu, NGStressMainMenu,
                ChartsMainMenu);

            //Options, window and help
            OptionsMenuItem = NewMenuItem("Options", optionsMenuItem_Click);
            WindowMenuItem = NewMenuItem("Window");
            AboutMenuItem = NewMenuItem("About", aboutNewMenuItem_Click);
            HelpMenuItem = NewMenuItem("Help");
            AddItems(HelpMenuItem, AboutMenuItem);

            // The argument order sets the left-to-right order of the menu bar.
            AddItems(MyMenu, FileMenuItem, EditMenuItem, DisplayMenuItem, PlotMenuItem, ResultsMenuItem, OptionsMenuItem,
                WindowMenuItem, HelpMenuItem);
        }

        #endregion Main menu

        #region Toolbars

        /// <summary>
        /// Fills row 1 of MainGrid with a ToolBarTray and creates every toggle and check item that
        /// the menus later mirror, so it has to run before MirrorToolbarItems. Each toolbar is
        /// filled completely, and the tray receives all six at the end of the method.
        /// </summary>
        private void BuildToolbars()
        {
            Toolbar = new ToolBarTray();
            Grid.SetRow(Toolbar, 1);
            MainGrid.Children.Add(Toolbar);

            #region Common tools

            // These buttons reuse the handlers of the File and Edit menu items, so a toolbar click
            // and a menu click run the same code.
            FileOpen = NewButton("Open", openMenuItem_Click);
            FileOpenNoResults = NewButton("Open without results", openFileWithoutResultsMenuItem_Click);
            Save = new Image();
            SaveMenuButton = NewButton("Save", saveMenuButton_Click);
            Preview = new Image();
            PreviewMenuButton = NewButton("Print preview", printPreviewMenuItem_Click);
            Print = new Image();
            PrintMenuButton = NewButton("Print", printMenuItem_Click);
            BuildAnimation = NewButton("Animation", buildAnimation_Click);
            Clear = NewButton("Clear", clear_Click);
            ToolBarCommonTools = new ToolBar();
            AddItems(ToolBarCommonTools, FileOpen, FileOpenNoResults, SaveMenuButton, PreviewMenuButton, PrintMenuButton,
                BuildAnimation, Clear);

            #endregion Common tools

            #region Results

            // SectionsSelection starts with no items, so sectionsSelection_SelectionChanged cannot
            // run until the box has been filled and an entry is chosen.
            SectionsSelection = new ComboBox();
            SectionsSelection.SelectionChanged += sectionsSelection_SelectionChanged;
            Section = new StackPanel { Orientation = Orientation.Horizontal };
            AddChildren(Section, SectionsSelection);

            // TimesText starts with no text and Times with no items. GotFocus is a bubbling routed
            // event, so times_GotFocus also runs when focus lands on an element inside the combo
            // box, not only on the box itself.
            TimesText = new TextBlock();
            Times = new ComboBox();
            Times.SelectionChanged += times_SelectionChanged;
            Times.GotFocus += times_GotFocus;
            TimeSteps = new StackPanel { Orientation = Orientation.Horizontal };
            AddChildren(TimeSteps, TimesText, Times);

            // These toggles listen to Checked and Unchecked rather than Click. Their handlers
            // therefore also run when IsChecked is set from code or through a mirrored menu item.
            TemperatureButton = NewToggleButton("Temperature", temperatureButton_Checked, temperatureButton_Unchecked);
            TVoidButton = NewToggleButton("Voids temperature", tvoidButton_Checked, tvoidButton_Unchecked);
            DisplacementButton = NewToggleButton("Displacement", displacementButton_Checked, displacementButton_Unchecked);

            // Sections pairs a main button with a second button that carries the dropdown of check
            // items, and the two have different handlers. In the Temperatures, Stresses, NG
            // stresses and Loads pairs, both buttons share one handler.
            SectionContourButton = NewButton("Sections", sectionsButton_Click);
            SectionsButtonMenuAll = NewCheckMenuItem("All", sectionsButtonMenuAll_Checked, sectionsButtonMenuAll_Unchecked);
            SepSectionsButtonMenu = new Separator();
            SectionsButtonMenuBeams = NewCheckMenuItem("Beams", sectionsButtonMenuBeams_Checked, sectionsButtonMenuBeams_Unchecked);
            SectionsButtonMenuShells = NewCheckMenuItem("Shells", sectionsButtonMenuShells_Checked, sectionsButtonMenuShells_Unchecked);
            // By default WPF opens a button's ContextMenu on a right-click; a left click on this
            // button raises only sectionsButtonMenu_Click.
            SectionsButtonMenu = NewButton("\u25BE", sectionsButtonMenu_Click);
            SectionsButtonMenu.ContextMenu = NewContextMenu(SectionsButtonMenuAll, SepSectionsButtonMenu,
                SectionsButtonMenuBeams, SectionsButtonMenuShells);
            // The panel, not either button, is the Visibility source that ShowWith later binds the
            // viewport's Sections submenu to. To hide the pair together with that submenu,
            // collapse this panel.
            SectionContourPanel = new WrapPanel();
            AddChildren(SectionContourPanel, SectionContourButton, SectionsButtonMenu);

            WarpingButton = NewToggleButton("Warping", warpingButton_Checked, warpingButton_Unchecked);
            FiberStressesButton = NewToggleButton("Fiber stresses", fiberStressesButton_Checked, fiberStressesButton_Unchecked);
            FiberStrainsButton = NewToggleButton("Fiber strains", fiberStrainsButton_Checked, fiberStrainsButton_Unchecked);
            FiberModulusButton = NewToggleButton("Fiber modulus", modulusStressesButton_Checked, modulusStressesButton_Unchecked);

            // Both buttons of the Temperatures group run TemperaturesBSButtonMenu_Click. Its three
            // check items are the twins of the Minimum, Maximum and Mean items in the Results menu
            // and in the viewport context menu.
            TemperaturesBSMainButton = NewButton("Temperatures", TemperaturesBSButtonMenu_Click);
            // Unlike the Elements and Sections dropdowns, this one has no All entry and no
            // separator. Nothing in this method makes Minimum, Maximum and Mean exclusive; each
            // has its own Checked and Unchecked pair.
            MinTemperaturesBSButtonMenu = NewCheckMenuItem("Minimum", MinTemperaturesBSButtonMenu_Checked, MinTemperaturesBSButtonMenu_Unchecked);
            MaxTemperaturesBSButtonMenu = NewCheckMenuItem("Maximum", MaxTemperaturesBSButtonMenu_Checked, MaxTemperaturesBSButtonMenu_Unchecked);
            MeanTemperaturesBSButtonMenu = NewCheckMenuItem("Mean", MeanTemperaturesBSButtonMenu_Checked, MeanTemperaturesBSButtonMenu_Unchecked);
            TemperaturesBSButton = NewButton("\u25BE", TemperaturesBSButtonMenu_Click);
            TemperaturesBSButton.ContextMenu = NewContextMenu(MinTemperaturesBSButtonMenu, MaxTemperaturesBSButtonMenu,
                MeanTemperaturesBSButtonMenu);
            TemperaturesBS = new WrapPanel();
            AddChildren(TemperaturesBS, TemperaturesBSMainButton, TemperaturesBSButton);

            // StressesMainButton and StressButton beside it both run StressButtonMenu_Click. The
            // 25 check items below are the twins that MirrorToolbarItems binds the Results and
            // viewport Stresses submenus to.
            StressesMainButton = NewButton("Stresses", StressButtonMenu_Click);
            AxialStiffnessButtonMenu = NewCheckMenuItem("Axial stiffness", AxialStiffnessButtonMenu_Checked, AxialStiffnessButtonMenu_Unchecked);
            BendingStiffnessButtonMenu = NewCheckMenuItem("Bending stiffness", BendingStiffnessButtonMenu_Checked, BendingStiffnessButtonMenu_Unchecked);
            BendingStiffnessYButtonMenu = NewCheckMenuItem("Bending stiffness Y", BendingStiffnessYButtonMenu_Checked, BendingStiffnessYButtonMenu_Unchecked);
            BendingStiffnessZButtonMenu = NewCheckMenuItem("Bending stiffness Z", BendingStiffnessZButtonMenu_Checked, BendingStiffnessZButtonMenu_Unchecked);
            AxialForceNxButtonMenu = NewCheckMenuItem("Axial force Nx", AxialForceNxButtonMenu_Checked, AxialForceNxButtonMenu_Unchecked);
            ShearForceVzButtonMenu = NewCheckMenuItem("Shear force Vz", ShearForceVzButtonMenu_Checked, ShearForceVzButtonMenu_Unchecked);
            BendingMomentMzButtonMenu = NewCheckMenuItem("Bending moment Mz", BendingMomentMzButtonMenu_Checked, BendingMomentMzButtonMenu_Unchecked);
            ShearForceVyButtonMenu = NewCheckMenuItem("Shear force Vy", ShearForceVyButtonMenu_Checked, ShearForceVyButtonMenu_Unchecked);
            BendingMomentMyButtonMenu = NewCheckMenuItem("Bending moment My", BendingMomentMyButtonMenu_Checked, BendingMomentMyButtonMenu_Unchecked);
            BendingMomentMwButtonMenu = NewCheckMenuItem("Bending moment Mw", BendingMomentMwButtonMenu_Checked, BendingMomentMwButtonMenu_Unchecked);
            TrussAxialForceNxButtonMenu = NewCheckMenuItem("Truss axial force Nx", TrussAxialForceNxButtonMenu_Checked, TrussAxialForceNxButtonMenu_Unchecked);
            SpringAxialForceNxButtonMenu = NewCheckMenuItem("Spring axial force Nx", SpringAxialForceNxButtonMenu_Checked, SpringAxialForceNxButtonMenu_Unchecked);
            SpringPressureNxButtonMenu = NewCheckMenuItem("Spring pressure Nx", SpringPressureNxButtonMenu_Checked, SpringPressureNxButtonMenu_Unchecked);
            MembraneForceNxButtonMenu = NewCheckMenuItem("Membrane force Nx", MembraneForceNxButtonMenu_Checked, MembraneForceNxButtonMenu_Unchecked);
            MembraneForceNyButtonMenu = NewCheckMenuItem("Membrane force Ny", MembraneForceNyButtonMenu_Checked, MembraneForceNyButtonMenu_Unchecked);
            MembraneForceNxyButtonMenu = NewCheckMenuItem("Membrane force Nxy", MembraneForceNxyButtonMenu_Checked, MembraneForceNxyButtonMenu_Unchecked);
            MembraneForceN1ButtonMenu = NewCheckMenuItem("Membrane force N1", MembraneForceN1ButtonMenu_Checked, MembraneForceN1ButtonMenu_Unchecked);
            MembraneForceN2ButtonMenu = NewCheckMenuItem("Membrane force N2", MembraneForceN2ButtonMenu_Checked, MembraneForceN2ButtonMenu_Unchecked);
            MembraneForceN1N2ButtonMenu = NewCheckMenuItem("Membrane force N1 N2", MembraneForceN1N2ButtonMenu_Checked, MembraneForceN1N2ButtonMenu_Unchecked);
            BendingForceMxButtonMenu = NewCheckMenuItem("Bending force Mx", BendingForceMxButtonMenu_Checked, BendingForceMxButtonMenu_Unchecked);
            BendingForceMyButtonMenu = NewCheckMenuItem("Bending force My", BendingForceMyButtonMenu_Checked, BendingForceMyButtonMenu_Unchecked);
            BendingForceMxyButtonMenu = NewCheckMenuItem("Bending force Mxy", BendingForceMxyButtonMenu_Checked, BendingForceMxyButtonMenu_Unchecked);
            BendingForceM1ButtonMenu = NewCheckMenuItem("Bending force M1", BendingForceM1ButtonMenu_Checked, BendingForceM1ButtonMenu_Unchecked);
            BendingForceM2ButtonMenu = NewCheckMenuItem("Bending force M2", BendingForceM2ButtonMenu_Checked, BendingForceM2ButtonMenu_Unchecked);
            BendingForceM1M2ButtonMenu = NewCheckMenuItem("Bending force M1 M2", BendingForceM1M2ButtonMenu_Checked, BendingForceM1M2ButtonMenu_Unchecked);
            StressButton = NewButton("\u25BE", StressButtonMenu_Click);
            StressButton.ContextMenu = NewContextMenu(AxialStiffnessButtonMenu, BendingStiffnessButtonMenu,
                BendingStiffnessYButtonMenu, BendingStiffnessZButtonMenu, AxialForceNxButtonMenu, ShearForceVzButtonMenu,
                BendingMomentMzButtonMenu, ShearForceVyButtonMenu, BendingMomentMyButtonMenu, BendingMomentMwButtonMenu,
                TrussAxialForceNxButtonMenu, SpringAxialForceNxButtonMenu, SpringPressureNxButtonMenu,
                MembraneForceNxButtonMenu, MembraneForceNyButtonMenu, MembraneForceNxyButtonMenu, MembraneForceN1ButtonMenu,
                MembraneForceN2ButtonMenu, MembraneForceN1N2ButtonMenu, BendingForceMxButtonMenu, BendingForceMyButtonMenu,
                BendingForceMxyButtonMenu, BendingForceM1ButtonMenu, BendingForceM2ButtonMenu, BendingForceM1M2ButtonMenu);
            Stresses = new WrapPanel();
            AddChildren(Stresses, StressesMainButton, StressButton);

            // The NG stresses group follows the same scheme with 30 check items. Each item has its
            // own Checked and Unchecked pair, and both buttons run NGStressButtonMenu_Click.
            NGStressesMainButton = NewButton("NG stresses", NGStressButtonMenu_Click);
            NGSSDEpsXMeanButtonMenu = NewCheckMenuItem("Eps X mean", NGSSDEpsXMeanButtonMenu_Checked, NGSSDEpsXMeanButtonMenu_Unchecked);
            NGSSDEpsXMaxButtonMenu = NewCheckMenuItem("Eps X max", NGSSDEpsXMaxButtonMenu_Checked, NGSSDEpsXMaxButtonMenu_Unchecked);
            NGSSDEpsXMinButtonMenu = NewCheckMenuItem("Eps X min", NGSSDEpsXMinButtonMenu_Checked, NGSSDEpsXMinButtonMenu_Unchecked);
            NGSSDEpsYMeanButtonMenu = NewCheckMenuItem("Eps Y mean", NGSSDEpsYMeanButtonMenu_Checked, NGSSDEpsYMeanButtonMenu_Unchecked);
            NGSSDEpsYMaxButtonMenu = NewCheckMenuItem("Eps Y max", NGSSDEpsYMaxButtonMenu_Checked, NGSSDEpsYMaxButtonMenu_Unchecked);
            NGSSDEpsYMinButtonMenu = NewCheckMenuItem("Eps Y min", NGSSDEpsYMinButtonMenu_Checked, NGSSDEpsYMinButtonMenu_Unchecked);
            NGSSDEpsXYMeanButtonMenu = NewCheckMenuItem("Eps XY mean", NGSSDEpsXYMeanButtonMenu_Checked, NGSSDEpsXYMeanButtonMenu_Unchecked);
            NGSSDEpsXYMaxButtonMenu = NewCheckMenuItem("Eps XY max", NGSSDEpsXYMaxButtonMenu_Checked, NGSSDEpsXYMaxButtonMenu_Unchecked);
            NGSSDEpsXYMinButtonMenu = NewCheckMenuItem("Eps XY min", NGSSDEpsXYMinButtonMenu_Checked, NGSSDEpsXYMinButtonMenu_Unchecked);
            NGSSDSigmaXMeanButtonMenu = NewCheckMenuItem("Sigma X mean", NGSSDSigmaXMeanButtonMenu_Checked, NGSSDSigmaXMeanButtonMenu_Unchecked);
            NGSSDSigmaXMaxButtonMenu = NewCheckMenuItem("Sigma X max", NGSSDSigmaXMaxButtonMenu_Checked, NGSSDSigmaXMaxButtonMenu_Unchecked);
            NGSSDSigmaXMinButtonMenu = NewCheckMenuItem("Sigma X min", NGSSDSigmaXMinButtonMenu_Checked, NGSSDSigmaXMinButtonMenu_Unchecked);
            NGSSDSigmaYMeanButtonMenu = NewCheckMenuItem("Sigma Y mean", NGSSDSigmaYMeanButtonMenu_Checked, NGSSDSigmaYMeanButtonMenu_Unchecked);
            NGSSDSigmaYMaxButtonMenu = NewCheckMenuItem("Sigma Y max", NGSSDSigmaYMaxButtonMenu_Checked, NGSSDSigmaYMaxButtonMenu_Unchecked);
            NGSSDSigmaYMinButtonMenu = NewCheckMenuItem("Sigma Y min", NGSSDSigmaYMinButtonMenu_Checked, NGSSDSigmaYMinButtonMenu_Unchecked);
            NGSSDSigmaXYMeanButtonMenu = NewCheckMenuItem("Sigma XY mean", NGSSDSigmaXYMeanButtonMenu_Checked, NGSSDSigmaXYMeanButtonMenu_Unchecked);
            NGSSDSigmaXYMaxButtonMenu = NewCheckMenuItem("Sigma XY max", NGSSDSigmaXYMaxButtonMenu_Checked, NGSSDSigmaXYMaxButtonMenu_Unchecked);
            NGSSDSigmaXYMinButtonMenu = NewCheckMenuItem("Sigma XY min", NGSSDSigmaXYMinButtonMenu_Checked, NGSSDSigmaXYMinButtonMenu_Unchecked);
            NGSSDTractDMeanButtonMenu = NewCheckMenuItem("Tension damage mean", NGSSDTractDMeanButtonMenu_Checked, NGSSDTractDMeanButtonMenu_Unchecked);
            NGSSDTractDMaxButtonMenu = NewCheckMenuItem("Tension damage max", NGSSDTractDMaxButtonMenu_Checked, NGSSDTractDMaxButtonMenu_Unchecked);
            NGSSDCompDMeanButtonMenu = NewCheckMenuItem("Compression damage mean", NGSSDCompDMeanButtonMenu_Checked, NGSSDCompDMeanButtonMenu_Unchecked);
            NGSSDCompDMaxButtonMenu = NewCheckMenuItem("Compression damage max", NGSSDCompDMaxButtonMenu_Checked, NGSSDCompDMaxButtonMenu_Unchecked);
            NGSSDAPSMeanButtonMenu = NewCheckMenuItem("APS mean", NGSSDAPSMeanButtonMenu_Checked, NGSSDAPSMeanButtonMenu_Unchecked);
            NGSSDAPSMaxButtonMenu = NewCheckMenuItem("APS max", NGSSDAPSMaxButtonMenu_Checked, NGSSDAPSMaxButtonMenu_Unchecked);
            NGSSDRebarsSAMeanButtonMenu = NewCheckMenuItem("Rebars SA mean", NGSSDRebarsSAMeanButtonMenu_Checked, NGSSDRebarsSAMeanButtonMenu_Unchecked);
            NGSSDRebarsSAMaxButtonMenu = NewCheckMenuItem("Rebars SA max", NGSSDRebarsSAMaxButtonMenu_Checked, NGSSDRebarsSAMaxButtonMenu_Unchecked);
            NGSSDRebarsSAMinButtonMenu = NewCheckMenuItem("Rebars SA min", NGSSDRebarsSAMinButtonMenu_Checked, NGSSDRebarsSAMinButtonMenu_Unchecked);
            NGSSDRebarsSEMeanButtonMenu = NewCheckMenuItem("Rebars SE mean", NGSSDRebarsSEMeanButtonMenu_Checked, NGSSDRebarsSEMeanButtonMenu_Unchecked);
            NGSSDRebarsSEMaxButtonMenu = NewCheckMenuItem("Rebars SE max", NGSSDRebarsSEMaxButtonMenu_Checked, NGSSDRebarsSEMaxButtonMenu_Unchecked);
            NGSSDRebarsSEMinButtonMenu = NewCheckMenuItem("Rebars SE min", NGSSDRebarsSEMinButtonMenu_Checked, NGSSDRebarsSEMinButtonMenu_Unchecked);
            NGStressButton = NewButton("\u25BE", NGStressButtonMenu_Click);
            NGStressButton.ContextMenu = NewContextMenu(NGSSDEpsXMeanButtonMenu, NGSSDEpsXMaxButtonMenu, NGSSDEpsXMinButtonMenu,
                NGSSDEpsYMeanButtonMenu, NGSSDEpsYMaxButtonMenu, NGSSDEpsYMinButtonMenu, NGSSDEpsXYMeanButtonMenu,
                NGSSDEpsXYMaxButtonMenu, NGSSDEpsXYMinButtonMenu, NGSSDSigmaXMeanButtonMenu, NGSSDSigmaXMaxButtonMenu,
                NGSSDSigmaXMinButtonMenu, NGSSDSigmaYMeanButtonMenu, NGSSDSigmaYMaxButtonMenu, NGSSDSigmaYMinButtonMenu,
                NGSSDSigmaXYMeanButtonMenu, NGSSDSigmaXYMaxButtonMenu, NGSSDSigmaXYMinButtonMenu, NGSSDTractDMeanButtonMenu,
                NGSSDTractDMaxButtonMenu, NGSSDCompDMeanButtonMenu, NGSSDCompDMaxButtonMenu, NGSSDAPSMeanButtonMenu,
                NGSSDAPSMaxButtonMenu, NGSSDRebarsSAMeanButtonMenu, NGSSDRebarsSAMaxButtonMenu, NGSSDRebarsSAMinButtonMenu,
                NGSSDRebarsSEMeanButtonMenu, NGSSDRebarsSEMaxButtonMenu, NGSSDRebarsSEMinButtonMenu);
            NGStresses = new WrapPanel();
            AddChildren(NGStresses, NGStressesMainButton, NGStressButton);

            // SwitchDisp and HyLoadsButton use the one-handler NewToggleButton. switchDisp_Click
            // and hyLoadsButton_Click run on both Checked and Unchecked, and the event carries no
            // direction beyond the button's IsChecked.
            SwitchDisp = NewToggleButton("Switch", switchDisp_Click);
            HyLoadsButton = NewToggleButton("Hydraulic loads", hyLoadsButton_Click);
            // ChartsButton is a plain Button. It is the Visibility source for the Charts items of
            // both the Results menu and the viewport context menu.
            ChartsButton = NewButton("Charts", chartsButton_Click);

            // Items are added in on-screen order: the section selector, the time steps, the result
            // toggles, the dropdown groups, then the last three buttons.
            ToolBarResults = new ToolBar();
            AddItems(ToolBarResults, Section, TimeSteps, TemperatureButton, TVoidButton, DisplacementButton,
                SectionContourPanel, WarpingButton, FiberStressesButton, FiberStrainsButton, FiberModulusButton,
                TemperaturesBS, Stresses, NGStresses, SwitchDisp, HyLoadsButton, ChartsButton);

            #endregion Results

            #region Labels

            // AddValues is a ToggleButton hooked to Click, not to Checked and Unchecked.
            // AddValues_Click runs only when the button is activated by mouse or keyboard; setting
            // IsChecked from code changes its look without calling the handler.
            AddValues = new ToggleButton { Content = "Values" };
            AddValues.Click += AddValues_Click;
            AddAllNodes = NewButton("All nodes", AddAllNodesValues_Click);
            AllElems = NewButton("All elements", AddAllElemsValues_Click);
            RemoveAllValues = NewButton("Remove all", RemoveAllValues_Click);
            LabelsPanel = new WrapPanel();
            AddChildren(LabelsPanel, AddValues, AddAllNodes, AllElems, RemoveAllValues);

            // All three displacement check boxes share chDisp_CheckedChanged for both directions.
            // The handler runs once for every change of any one box, and only the sender tells it
            // which box changed.
            chDispX = NewCheckBox("X", chDisp_CheckedChanged);
            chDispY = NewCheckBox("Y", chDisp_CheckedChanged);
            chDispZ = NewCheckBox("Z", chDisp_CheckedChanged);
            LabelsDisp = new StackPanel { Orientation = Orientation.Horizontal };
            AddChildren(LabelsDisp, chDispX, chDispY, chDispZ);

            ToolBarLabels = new ToolBar();
            AddItems(ToolBarLabels, LabelsPanel, LabelsDisp);

            #endregion Labels

            #region Model

            // Nodes and Solids are one-handler toggles. nodesButton_Click and solidsButton_Click
            // run on Checked and on Unchecked, including when a mirrored Plot or context menu item
            // flips them through its binding.
            NodesButton = NewToggleButton("Nodes", nodesButton_Click);
            SolidsButton = NewToggleButton("Solids", solidsButton_Click);

            // Elements pairs a plain button with a dropdown of check items. All sits above a
            // separator, and the five type items follow, each with its own Checked and Unchecked
            // pair.
            ElementsButton = NewButton("Elements", elementsButton_Click);
            ElementsButtonMenuAll = NewCheckMenuItem("All", elementsButtonMenuAll_Checked, elementsButtonMenuAll_Unchecked);
            SepButtonMenu = new Separator();
            ElementsButtonMenuBeams = NewCheckMenuItem("Beams", elementsButtonMenuBeams_Checked, elementsButtonMenuBeams_Unchecked);
            ElementsButtonMenuTrusses = NewCheckMenuItem("Trusses", elementsButtonMenuTrusses_Checked, elementsButtonMenuTrusses_Unchecked);
            ElementsButtonMenuShells = NewCheckMenuItem("Shells", elementsButtonMenuShells_Checked, elementsButtonMenuShells_Unchecked);
            ElementsButtonMenuSolids = NewCheckMenuItem("Solids", elementsButtonMenuSolids_Checked, elementsButtonMenuSolids_Unchecked);
            ElementsButtonMenuSprings = NewCheckMenuItem("Springs", elementsButtonMenuSprings_Checked, elementsButtonMenuSprings_Unchecked);
            ElementsButtonMenu = NewButton("\u25BE", elementsButtonMenu_Click);
            ElementsButtonMenu.ContextMenu = NewContextMenu(ElementsButtonMenuAll, SepButtonMenu, ElementsButtonMenuBeams,
                ElementsButtonMenuTrusses, ElementsButtonMenuShells, ElementsButtonMenuSolids, ElementsButtonMenuSprings);
            ElementsPanel = new WrapPanel();
            AddChildren(ElementsPanel, ElementsButton, ElementsButtonMenu);

            // These nine Model toggles each take one handler for both directions. Each is the
            // IsChecked twin of a Plot menu item; all but Same and Fires are also twins of a
            // viewport context menu item.
            SameButton = NewToggleButton("Same", sameButton_Click);
            LFiresButton = NewToggleButton("Fires", lfiresButton_Click);
            AxesButton = NewToggleButton("Axes", axesButton_Click);
            FrontiersButton = NewToggleButton("Frontiers", frontiersButton_Click);
            ContourButton = NewToggleButton("Contour", contourButton_Click);
            VoidsButton = NewToggleButton("Voids", voidsButton_Click);
            MeshButton = NewToggleButton("Mesh", meshButton_Click);
            SupportsButton = NewToggleButton("Supports", supportsButton_Click);
            RelaxButton = NewToggleButton("Relaxations", relaxButton_Click);

            // Unlike the other dropdowns, the Loads entries are plain items made by NewMenuItem,
            // not check items. They keep no checked state and are not mirrored, and both buttons
            // run LoadLoadsContextMenu.
            LoadsMainButton = NewButton("Loads", LoadLoadsContextMenu);
            // The nine force and moment items share LoadsMenu_Click, which can tell them apart
            // only through the sender. The distributed and the two trapezoidal items have handlers
            // of their own.
            LoadsXyzMenu = NewMenuItem("Forces XYZ", LoadsMenu_Click);
            LoadsXMenu = NewMenuItem("Force X", LoadsMenu_Click);
            LoadsYMenu = NewMenuItem("Force Y", LoadsMenu_Click);
            LoadsZMenu = NewMenuItem("Force Z", LoadsMenu_Click);
            LoadsNetMenu = NewMenuItem("Net force", LoadsMenu_Click);
            LoadsMXyzMenu = NewMenuItem("Moments XYZ", LoadsMenu_Click);
            LoadsMXMenu = NewMenuItem("Moment X", LoadsMenu_Click);
            LoadsMYMenu = NewMenuItem("Moment Y", LoadsMenu_Click);
            LoadsMZMenu = NewMenuItem("Moment Z", LoadsMenu_Click);
            DistributedLoadsMenu = NewMenuItem("Distributed loads", DistributedLoads_Click);
            TrapLocalLoadsMenu = NewMenuItem("Trapezoidal local loads", TrapLocalLoads_Click);
            TrapGlobalLoadsMenu = NewMenuItem("Trapezoidal global loads", TrapGlobalLoads_Click);
            LoadsButton = NewButton("\u25BE", LoadLoadsContextMenu);
            LoadsButton.ContextMenu = NewContextMenu(LoadsXyzMenu, LoadsXMenu, LoadsYMenu, LoadsZMenu, LoadsNetMenu,
                LoadsMXyzMenu, LoadsMXMenu, LoadsMYMenu, LoadsMZMenu, DistributedLoadsMenu, TrapLocalLoadsMenu,
                TrapGlobalLoadsMenu);
            LoadsPanel = new WrapPanel();
            AddChildren(LoadsPanel, LoadsMainButton, LoadsButton);

            // Here the main button and the dropdown button have separate handlers. The five check
            // items XYZ, X, Y, Z and Net are the twins of the Reactions leaves in the Plot menu
            // and the viewport context menu.
            ReactionsMainButton = NewButton("Reactions", reactionsMainButton_Click);
            ReactionsXyzMenu = NewCheckMenuItem("XYZ", ReactionsXYZMenu_Checked, ReactionsXYZMenu_Unchecked);
            ReactionsXMenu = NewCheckMenuItem("X", ReactionsXMenu_Checked, ReactionsXMenu_Unchecked);
            ReactionsYMenu = NewCheckMenuItem("Y", ReactionsYMenu_Checked, ReactionsYMenu_Unchecked);
            ReactionsZMenu = NewCheckMenuItem("Z", ReactionsZMenu_Checked, ReactionsZMenu_Unchecked);
            ReactionsNetMenu = NewCheckMenuItem("Net", ReactionsNetMenu_Checked, ReactionsNetMenu_Unchecked);
            ReactionsButton = NewButton("\u25BE", reactionsButton_Click);
            ReactionsButton.ContextMenu = NewContextMenu(ReactionsXyzMenu, ReactionsXMenu, ReactionsYMenu, ReactionsZMenu,
                ReactionsNetMenu);
            ReactionsPanel = new WrapPanel();
            AddChildren(ReactionsPanel, ReactionsMainButton, ReactionsButton);

            ToolBarModel = new ToolBar();
            AddItems(ToolBarModel, NodesButton, SolidsButton, ElementsPanel, SameButton, LFiresButton, AxesButton,
                FrontiersButton, ContourButton, VoidsButton, MeshButton, SupportsButton, RelaxButton, LoadsPanel,
                ReactionsPanel);

            #endregion Model

            #region Configuration

            // SwitchConf is a plain button, while Initial and Displaced are one-handler toggles.
            // Nothing in this method links those two toggles, so both can be checked at the same
            // time.
            SwitchConf = NewButton("Switch", SwitchConfClick);
            BtInitialConf = NewToggleButton("Initial", btInitialConf_Click);
            BtDispConf = NewToggleButton("Displaced", btDispConf_Click);
            // The box starts at 1, and its DefaultValue is also 1. Two handlers follow an edit:
            // uadScale_LostFocus when focus leaves the box, and applyScale_Click from the Apply
            // button.
            UadScale = new Xceed.Wpf.Toolkit.DoubleUpDown { Value = 1, DefaultValue = 1 };
            UadScale.LostFocus += uadScale_LostFocus;
            ApplyScale = NewButton("Apply", applyScale_Click);
            RbDiagColText = new TextBlock();
            // The two radio buttons share RbNMV_Checked and have no Unchecked handler. With no
            // GroupName set, WPF groups radio buttons by parent, so these two are exclusive inside
            // Configurations, and only the newly checked one raises Checked.
            RbDiagsNMV = new RadioButton { Content = "Diagrams" };
            RbDiagsNMV.Checked += RbNMV_Checked;
            RbColsNMV = new RadioButton { Content = "Colors" };
            RbColsNMV.Checked += RbNMV_Checked;
            // All configuration controls sit in one WrapPanel, which is the only item of the
            // Configuration toolbar.
            Configurations = new WrapPanel();
            AddChildren(Configurations, SwitchConf, BtInitialConf, BtDispConf, UadScale, ApplyScale, RbDiagColText,
                RbDiagsNMV, RbColsNMV);

            ToolBarConfiguration = new ToolBar();
            AddItems(ToolBarConfiguration, Configurations);

            #endregion Configuration

            #region Vectors

            // Unlike UadScale, VectorScale gets no initial Value. Its nullable double stays null
            // until the user or code sets it.
            VectorScale = new Xceed.Wpf.Toolkit.DoubleUpDown();
            VectorScale.LostFocus += vectorScale_LostFocus;
            ApplyScaleVectors = NewButton("Apply", applyScaleVectors_Click);
            // Acceleration and Speed are one-handler toggles, and nothing in this method links
            // them.
            BtAccV = NewToggleButton("Acceleration", btAccV_Click);
            BtSpeedV = NewToggleButton("Speed", btSpeedV_Click);
            Vectors = new WrapPanel();
            AddChildren(Vectors, VectorScale, ApplyScaleVectors, BtAccV, BtSpeedV);

            ToolBarVectors = new ToolBar();
            AddItems(ToolBarVectors, Vectors);

            #endregion Vectors

            // The tray receives the toolbars in this order. None sets a Band or BandIndex here, so
            // the tray lays them out in the order they were added.
            Toolbar.ToolBars.Add(ToolBarCommonTools);
            Toolbar.ToolBars.Add(ToolBarResults);
            Toolbar.ToolBars.Add(ToolBarLabels);
            Toolbar.ToolBars.Add(ToolBarModel);
            Toolbar.ToolBars.Add(ToolBarConfiguration);
            Toolbar.ToolBars.Add(ToolBarVectors);
        }

        #endregion Toolbars

        #region Viewport

        /// <summary>
        /// Fills row 2 of MainGrid with DiCont. Its star column 0 holds the drawing area and its
        /// Auto column 1 is left for the tool tabs, which BuildTools adds later; BuildTools would
        /// find DiCont null if it ran first. Inside column 0, ViewableZone is a three-column,
        /// two-row grid: the viewport border sits in the star cell, the vertical scroll bar to its
        /// right and the horizontal one below it.
        /// </summary>
        private void BuildViewableZone()
        {
            DiCont = new Grid();
            // Column 0 gets whatever width remains after Auto column 1 has measured the tool tabs,
            // so wider tab content narrows the drawing area.
            Cccol1 = new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) };
            Cccol2 = new ColumnDefinition { Width = GridLength.Auto };
            DiCont.ColumnDefinitions.Add(Cccol1);
            DiCont.ColumnDefinitions.Add(Cccol2);
            Grid.SetRow(DiCont, 2);
            MainGrid.Children.Add(DiCont);

            ViewableZone = new Grid();
            // Ccol1 and Ccol3 are Auto and are only as wide as their content. In this method only
            // the vertical scroll bar goes into an Auto column (column 2), and star column 1 takes
            // the rest.
            Ccol1 = new ColumnDefinition { Width = GridLength.Auto };
            Ccol2 = new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) };
            Ccol3 = new ColumnDefinition { Width = GridLength.Auto };
            ViewableZone.ColumnDefinitions.Add(Ccol1);
            ViewableZone.ColumnDefinitions.Add(Ccol2);
            ViewableZone.ColumnDefinitions.Add(Ccol3);
            // Row 0 takes the height left after Auto row 1 has sized to the horizontal scroll bar.
            Ccrow1 = new RowDefinition { Height = new GridLength(1, GridUnitType.Star) };
            Ccrow2 = new RowDefinition { Height = GridLength.Auto };
            ViewableZone.RowDefinitions.Add(Ccrow1);
            ViewableZone.RowDefinitions.Add(Ccrow2);
            Grid.SetColumn(ViewableZone, 0);
            DiCont.Children.Add(ViewableZone);

            // Both scroll bars report to scrolls_ValueChanged, so the handler runs for either one
            // and can tell them apart only by the sender.
            ScrollBarVer = new ScrollBar { Orientation = Orientation.Vertical };
            ScrollBarVer.ValueChanged += scrolls_ValueChanged;
            // The vertical bar sits at column 2, row 0, right of the viewport. The horizontal bar
            // is placed at column 1, row 1, so the bottom-right corner cell stays empty.
            Grid.SetColumn(ScrollBarVer, 2);
            Grid.SetRow(ScrollBarVer, 0);
            ViewableZone.Children.Add(ScrollBarVer);

            ScrollBarHor = new ScrollBar { Orientation = Orientation.Horizontal };
            ScrollBarHor.ValueChanged += scrolls_ValueChanged;
            Grid.SetColumn(ScrollBarHor, 1);
            Grid.SetRow(ScrollBarHor, 1);
            ViewableZone.Children.Add(ScrollBarHor);

            // DiamondViewport0 holds the views. A new ColumnDefinition or RowDefinition defaults
            // to one star, so the four cells split the area evenly until their sizes are changed.
            DiamondViewport0 = new Grid();
            for (int k = 0; k < 2; k++) //the views sit in two columns and two rows (nbView_Changed sizes them)
            {
                DiamondViewport0.ColumnDefinitions.Add(new ColumnDefinition());
                DiamondViewport0.RowDefinitions.Add(new RowDefinition());
            }
            // vp_MouseMove is on the viewport grid and DiamondBorder_MouseMove on its parent
            // border. MouseMove bubbles, so a move over the views runs the grid handler first and
            // then the border's, unless the first one marks the event handled.
            DiamondViewport0.MouseMove += vp_MouseMove;
            DiamondViewport0.GotFocus += vp_GotFocus;
            // LayoutUpdated is raised after every layout pass anywhere in the element tree, not
            // only when this grid changes. grid_LayoutUpdated therefore runs often, and any work
            // it does is added to each pass.
            DiamondViewport0.LayoutUpdated += grid_LayoutUpdated;
            // The context menu is built once and belongs to the viewport grid, so it opens on a
            // right-click over the views. BuildViewportContextMenu also fills the Context fields
            // that MirrorToolbarItems binds later.
            DiamondViewport0.ContextMenu = BuildViewportContextMenu();

            // The border is what goes into ViewableZone, with the viewport grid as its only child.
            // Its mouse down, up and move handlers also receive those events bubbling up from the
            // grid.
            DiamondBorder = new Border { Child = DiamondViewport0 };
            DiamondBorder.MouseDown += DiamondBorder_MouseDown;
            DiamondBorder.MouseUp += DiamondBorder_MouseUp;
            DiamondBorder.MouseMove += DiamondBorder_MouseMove;
            Grid.SetColumn(DiamondBorder, 1);
            Grid.SetRow(DiamondBorder, 0);
            ViewableZone.Children.Add(DiamondBorder);
        }

        /// <summary>
        /// Creates a separate menu for the viewport, with its own MenuItem instances for every
        /// command it shares with the main menu, because a WPF element can belong to only one
        /// parent. The leaves are left plain; MirrorToolbarItems later makes them checkable and
        /// binds them to their toolbar twins. The menu is returned with its items in their final
        /// order.
        /// </summary>
        private ContextMenu BuildViewportContextMenu()
        {
            ElementsContextAll = NewMenuItem("All");
            SepElementsContext = new Separator();
            ElementsContextBeams = NewMenuItem("Beams");
            ElementsContextTrusses = NewMenuItem("Trusses");
            ElementsContextShells = NewMenuItem("Shells");
            // MirrorToolbarItems pairs this Soils item with ElementsButtonMenuSprings, the Springs
            // check item of the toolbar, and with the Springs item of the Plot menu.
            ElementsContextSoils = NewMenuItem("Soils");
            ElementsContextSolids = NewMenuItem("Solids");
            ElementsContext = NewMenuItem("Elements");
            AddItems(ElementsContext, ElementsContextAll, SepElementsContext, ElementsContextBeams, ElementsContextTrusses,
                ElementsContextShells, ElementsContextSoils, ElementsContextSolids);

            // This menu has no Nodes, Same or Fires item, so those three toggles are mirrored only
            // in the Plot menu.
            SolidsContext = NewMenuItem("Solids");
            LocalAxesContext = NewMenuItem("Local axes");
            FrontiersContext = NewMenuItem("Frontiers");
            ContourContext = NewMenuItem("Contour");
            VoidsContext = NewMenuItem("Voids");
            MeshContext = NewMenuItem("Mesh");
            SupportsContext = NewMenuItem("Supports");
            RelaxContext = NewMenuItem("Relaxations");
            // LoadsContext gets no children and no handler here. ShowWith only ties its Visibility
            // to LoadsPanel.
            LoadsContext = NewMenuItem("Loads");

            ReactionsXyzContext = NewMenuItem("XYZ");
            ReactionsXContext = NewMenuItem("X");
            ReactionsYContext = NewMenuItem("Y");
            ReactionsZContext = NewMenuItem("Z");
            ReactionsNetContext = NewMenuItem("Net");
            ReactionsContext = NewMenuItem("Reactions");
            AddItems(ReactionsContext, ReactionsXyzContext, ReactionsXContext, ReactionsYContext, ReactionsZContext,
                ReactionsNetContext);

            TemperatureContext = NewMenuItem("Temperature");
            MinTemperaturesBSButtonContext = NewMenuItem("Minimum");
            MaxTemperaturesBSButtonContext = NewMenuItem("Maximum");
            MeanTemperaturesBSButtonContext = NewMenuItem("Mean");
            TemperaturesBSContext = NewMenuItem("Temperatures");
            AddItems(TemperaturesBSContext, MinTemperaturesBSButtonContext, MaxTemperaturesBSButtonContext,
                MeanTemperaturesBSButtonContext);
            DisplacementsContext = NewMenuItem("Displacements");

            // The viewport menu has a Sections submenu that the Results menu lacks. Its three
            // leaves are mirrored to the All, Beams and Shells check items of the Sections toolbar
            // dropdown.
            SectionsContextAll = NewMenuItem("All");
            SepSectionsContext = new Separator();
            SectionsContextBeams = NewMenuItem("Beams");
            SectionsContextShells = NewMenuItem("Shells");
            SectionsContext = NewMenuItem("Sections");
            AddItems(SectionsContext, SectionsContextAll, SepSectionsContext, SectionsContextBeams, SectionsContextShells);

            WarpingContext = NewMenuItem("Warping");
            FiberStressesContext = NewMenuItem("Fiber stresses");
            FiberStrainsContext = NewMenuItem("Fiber strains");
            FiberModulusContext = NewMenuItem("Fiber modulus");

            // The same 25 stress items as the Stresses toolbar dropdown, in the same order, each
            // later bound to its toolbar twin.
            AxialStiffnessButtonContext = NewMenuItem("Axial stiffness");
            BendingStiffnessButtonContext = NewMenuItem("Bending stiffness");
            BendingStiffnessYButtonContext = NewMenuItem("Bending stiffness Y");
            BendingStiffnessZButtonContext = NewMenuItem("Bending stiffness Z");
            AxialForceNxButtonContext = NewMenuItem("Axial force Nx");
            ShearForceVzButtonContext = NewMenuItem("Shear force Vz");
            BendingMomentMzButtonContext = NewMenuItem("Bending moment Mz");
            ShearForceVyButtonContext = NewMenuItem("Shear force Vy");
            BendingMomentMyButtonContext = NewMenuItem("Bending moment My");
            BendingMomentMwButtonContext = NewMenuItem("Bending moment Mw");
            TrussAxialForceNxButtonContext = NewMenuItem("Truss axial force Nx");
            SpringAxialForceNxButtonContext = NewMenuItem("Spring axial force Nx");
            SpringPressureNxButtonContext = NewMenuItem("Spring pressure Nx");
            MembraneForceNxButtonContext = NewMenuItem("Membrane force Nx");
            MembraneForceNyButtonContext = NewMenuItem("Membrane force Ny");
            MembraneForceNxyButtonContext = NewMenuItem("Membrane force Nxy");
            MembraneForceN1ButtonContext = NewMenuItem("Membrane force N1");
            MembraneForceN2ButtonContext = NewMenuItem("Membrane force N2");
            MembraneForceN1N2ButtonContext = NewMenuItem("Membrane force N1 N2");
            BendingForceMxButtonContext = NewMenuItem("Bending force Mx");
            BendingForceMyButtonContext = NewMenuItem("Bending force My");
            BendingForceMxyButtonContext = NewMenuItem("Bending force Mxy");
            BendingForceM1ButtonContext = NewMenuItem("Bending force M1");
            BendingForceM2ButtonContext = NewMenuItem("Bending force M2");
            BendingForceM1M2ButtonContext = NewMenuItem("Bending force M1 M2");
            StressContext = NewMenuItem("Stresses");
            AddItems(StressContext, AxialStiffnessButtonContext, BendingStiffnessButtonContext, BendingStiffnessYButtonContext,
                BendingStiffnessZButtonContext, AxialForceNxButtonContext, ShearForceVzButtonContext,
                BendingMomentMzButtonContext, ShearForceVyButtonContext, BendingMomentMyButtonContext,
                BendingMomentMwButtonContext, TrussAxialForceNxButtonContext, SpringAxialForceNxButtonContext,
                SpringPressureNxButtonContext, MembraneForceNxButtonContext, MembraneForceNyButtonContext,
                MembraneForceNxyButtonContext, MembraneForceN1ButtonContext, MembraneForceN2ButtonContext,
                MembraneForceN1N2ButtonContext, BendingForceMxButtonContext, BendingForceMyButtonContext,
                BendingForceMxyButtonContext, BendingForceM1ButtonContext, BendingForceM2ButtonContext,
                BendingForceM1M2ButtonContext);

            // Thirty NG stress items, matching the toolbar dropdown in order and in the set of
            // mean, max and min entries for each quantity.
            NGSSDEpsXMeanButtonContext = NewMenuItem("Eps X mean");
            NGSSDEpsXMaxButtonContext = NewMenuItem("Eps X max");
            NGSSDEpsXMinButtonContext = NewMenuItem("Eps X min");
            NGSSDEpsYMeanButtonContext = NewMenuItem("Eps Y mean");
            NGSSDEpsYMaxButtonContext = NewMenuItem("Eps Y max");
            NGSSDEpsYMinButtonContext = NewMenuItem("Eps Y min");
            NGSSDEpsXYMeanButtonContext = NewMenuItem("Eps XY mean");
            NGSSDEpsXYMaxButtonContext = NewMenuItem("Eps XY max");
            NGSSDEpsXYMinButtonContext = NewMenuItem("Eps XY min");
            NGSSDSigmaXMeanButtonContext = NewMenuItem("Sigma X mean");
            NGSSDSigmaXMaxButtonContext = NewMenuItem("Sigma X max");
            NGSSDSigmaXMinButtonContext = NewMenuItem("Sigma X min");
            NGSSDSigmaYMeanButtonContext = NewMenuItem("Sigma Y mean");
            NGSSDSigmaYMaxButtonContext = NewMenuItem("Sigma Y max");
            NGSSDSigmaYMinButtonContext = NewMenuItem("Sigma Y min");
            NGSSDSigmaXYMeanButtonContext = NewMenuItem("Sigma XY mean");
            NGSSDSigmaXYMaxButtonContext = NewMenuItem("Sigma XY max");
            NGSSDSigmaXYMinButtonContext = NewMenuItem("Sigma XY min");
            NGSSDTractDMeanButtonContext = NewMenuItem("Tension damage mean");
            NGSSDTractDMaxButtonContext = NewMenuItem("Tension damage max");
            NGSSDCompDMeanButtonContext = NewMenuItem("Compression damage mean");
            NGSSDCompDMaxButtonContext = NewMenuItem("Compression damage max");
            NGSSDAPSMeanButtonContext = NewMenuItem("APS mean");
            NGSSDAPSMaxButtonContext = NewMenuItem("APS max");
            NGSSDRebarsSAMeanButtonContext = NewMenuItem("Rebars SA mean");
            NGSSDRebarsSAMaxButtonContext = NewMenuItem("Rebars SA max");
            NGSSDRebarsSAMinButtonContext = NewMenuItem("Rebars SA min");
            NGSSDRebarsSEMeanButtonContext = NewMenuItem("Rebars SE mean");
            NGSSDRebarsSEMaxButtonContext = NewMenuItem("Rebars SE max");
            NGSSDRebarsSEMinButtonContext = NewMenuItem("Rebars SE min");
            NGStressContext = NewMenuItem("NG stresses");
            AddItems(NGStressContext, NGSSDEpsXMeanButtonContext, NGSSDEpsXMaxButtonContext, NGSSDEpsXMinButtonContext,
                NGSSDEpsYMeanButtonContext, NGSSDEpsYMaxButtonContext, NGSSDEpsYMinButtonContext,
                NGSSDEpsXYMeanButtonContext, NGSSDEpsXYMaxButtonContext, NGSSDEpsXYMinButtonContext,
                NGSSDSigmaXMeanButtonContext, NGSSDSigmaXMaxButtonContext, NGSSDSigmaXMinButtonContext,
                NGSSDSigmaYMeanButtonContext, NGSSDSigmaYMaxButtonContext, NGSSDSigmaYMinButtonContext,
                NGSSDSigmaXYMeanButtonContext, NGSSDSigmaXYMaxButtonContext, NGSSDSigmaXYMinButtonContext,
                NGSSDTractDMeanButtonContext, NGSSDTractDMaxButtonContext, NGSSDCompDMeanButtonContext,
                NGSSDCompDMaxButtonContext, NGSSDAPSMeanButtonContext, NGSSDAPSMaxButtonContext,
                NGSSDRebarsSAMeanButtonContext, NGSSDRebarsSAMaxButtonContext, NGSSDRebarsSAMinButtonContext,
                NGSSDRebarsSEMeanButtonContext, NGSSDRebarsSEMaxButtonContext, NGSSDRebarsSEMinButtonContext);
            // Charts here runs chartsButton_Click directly and is not mirrored. ShowWith later
            // ties its Visibility to ChartsButton.
            ChartsContext = NewMenuItem("Charts", chartsButton_Click);

            // Zoom previous, Zoom extents and Options are created inline and stored in no field,
            // so no later code can reach or bind them by name. They reuse the handlers of the main
            // menu items.
            return NewContextMenu(
                NewMenuItem("Zoom previous", zoomPreviousMenuItem_Click),
                NewMenuItem("Zoom extents", zoomAllMenuItem_Click),
                ElementsContext, SolidsContext, LocalAxesContext, FrontiersContext, ContourContext, VoidsContext,
                MeshContext, SupportsContext, RelaxContext, LoadsContext, ReactionsContext, TemperatureContext,
                TemperaturesBSContext, DisplacementsContext, SectionsContext, WarpingContext, FiberStressesContext,
                FiberStrainsContext, FiberModulusContext, StressContext, NGStressContext, ChartsContext,
                NewMenuItem("Options", optionsMenuItem_Click));
        }

        #endregion Viewport

        #region Tools

        /// <summary>
        /// Adds a TabControl to column 1 of DiCont, which BuildViewableZone must have created
        /// first. Each tab's content is built completely before the four tabs are added at the end,
        /// in the order Legend, Viewport, Selection, Options.
        /// </summary>
        private void BuildTools()
        {
            Toolz = new TabControl();
            // SelectionChanged is a bubbling routed event. toolz_SelectionChanged therefore also
            // receives the events raised by combo boxes and list boxes inside the tabs, such as
            // nbViews, TypeOfElem, Opx and Added; only e.OriginalSource or e.Source separates a
            // tab switch from those.
            Toolz.SelectionChanged += toolz_SelectionChanged;
            Grid.SetColumn(Toolz, 1);
            DiCont.Children.Add(Toolz);

            #region Legend

            // The fourteen legend panels start empty. Their order in the AddChildren call below is
            // the top-to-bottom order in which they stack. The whole stack sits in a ScrollViewer,
            // so a long legend scrolls instead of being cut off.
            LegendTitle = new StackPanel();
            LengFileInfos = new StackPanel();
            LegendWhatIsPlot = new StackPanel();
            LegendElementsPlotted = new StackPanel();
            LegendModelItemsPlotted = new StackPanel();
            LegendResultsPlotted = new StackPanel();
            LegendModelDetails = new StackPanel();
            LegendTime = new StackPanel();
            LegendBeamGauss = new StackPanel();
            LegendMaterials = new StackPanel();
            LegendFrontiers = new StackPanel();
            LegendRelaxations = new StackPanel();
            LegendCalc = new StackPanel();
            LegendResults = new StackPanel();
            Legend = new StackPanel();
            AddChildren(Legend, LegendTitle, LengFileInfos, LegendWhatIsPlot, LegendElementsPlotted, LegendModelItemsPlotted,
                LegendResultsPlotted, LegendModelDetails, LegendTime, LegendBeamGauss, LegendMaterials, LegendFrontiers,
                LegendRelaxations, LegendCalc, LegendResults);
            TabLegend = new TabItem { Header = "Legend", Content = new ScrollViewer { Content = Legend } };

            #endregion Legend

            #region Viewport

            // nbViews offers 1, 2 and 4 as ComboBoxItems, with none selected at the start, so
            // nbView_Changed first runs when a choice is made. The selected item is a
            // ComboBoxItem, and its Content holds the text.
            nbViews = new ComboBox();
            AddItems(nbViews, new ComboBoxItem { Content = "1" }, new ComboBoxItem { Content = "2" }, new ComboBoxItem { Content = "4" });
            nbViews.SelectionChanged += nbView_Changed;

            // The three DoubleUpDowns get no initial Value and no events of their own, so they
            // hold null until set. The Apply button's applyViewpoint_Click is the only handler in
            // this group.
            XPos = new Xceed.Wpf.Toolkit.DoubleUpDown();
            YPos = new Xceed.Wpf.Toolkit.DoubleUpDown();
            ZPos = new Xceed.Wpf.Toolkit.DoubleUpDown();
            ApplyViewpoint = NewButton("Apply", applyViewpoint_Click);
            StackPanel lookPanel = new StackPanel();
            AddChildren(lookPanel, XPos, YPos, ZPos, ApplyViewpoint);
            LookDirs = new GroupBox { Header = "Look direction", Content = lookPanel };

            // Ten preset buttons, each with its own Click handler: four named views, then a minus
            // and a plus button for each axis.
            FrontButton = NewButton("Front", frontButton_Click);
            IsoButton = NewButton("Iso", isoButton_Click);
            SideButton = NewButton("Side", sideButton_Click);
            TopButton = NewButton("Top", topButton_Click);
            LeftX = NewButton("-X", leftX_Click);
            RightX = NewButton("+X", rightX_Click);
            LeftY = NewButton("-Y", leftY_Click);
            RightY = NewButton("+Y", rightY_Click);
            LeftZ = NewButton("-Z", leftZ_Click);
            RightZ = NewButton("+Z", rightZ_Click);

            // Delayed redraw uses separate Checked and Unchecked handlers, so each one also runs
            // when IsChecked is set from code.
            DelayedRedraw = new CheckBox { Content = "Delayed redraw" };
            DelayedRedraw.Checked += delayedRedraw_Checked;
            DelayedRedraw.Unchecked += delayedRedraw_Unchecked;
            Zoom = NewButton("Zoom", zoom_Click);

            // Unlike the Legend and Options tabs, the Viewport tab content is a plain StackPanel
            // with no ScrollViewer, so controls below the bottom of the pane are clipped.
            StackPanel viewportPanel = new StackPanel();
            AddChildren(viewportPanel, nbViews, LookDirs, FrontButton, IsoButton, SideButton, TopButton, LeftX, RightX,
                LeftY, RightY, LeftZ, RightZ, DelayedRedraw, Zoom);
            TabViewport = new TabItem { Header = "Viewport", Content = viewportPanel };

            #endregion Viewport

            #region Selection

            TypeOfElem = new ComboBox();
            TypeOfElem.SelectionChanged += typeOfElem_SelectionChanged;
            StatAdded = new TextBlock();
            // Added and NotAdded use Extended selection, so Shift and Ctrl clicks pick several
            // entries at once and SelectedItems may hold more than one item.
            Added = new ListBox { SelectionMode = SelectionMode.Extended };

            // Typing in the box raises nothing here. Only the OK button's click runs
            // elemSelectAddedConfirm_Click; the NotAdded pair below works the same way.
            ElemSelectAdded = new TextBox();
            ElemSelectAddedConfirm = NewButton("OK", elemSelectAddedConfirm_Click);
            SelectAddedByTxt = new StackPanel { Orientation = Orientation.Horizontal };
            AddChildren(SelectAddedByTxt, ElemSelectAdded, ElemSelectAddedConfirm);

            // The five buttons between the two lists each have their own handler, and their order
            // here is their order on screen.
            RemoveElem = NewButton("Remove", removeElem_Click);
            RemoveAllElem = NewButton("Remove all", removeAllElem_Click);
            AddAllElem = NewButton("Add all", addAllElem_Click);
            AddElem = NewButton("Add", addElem_Click);
            SwitchElems = NewButton("Switch", switchElems_Click);

            StatRemoved = new TextBlock();
            NotAdded = new ListBox { SelectionMode = SelectionMode.Extended };

            ElemSelectNotAdded = new TextBox();
            ElemSelectNotAddedConfirm = NewButton("OK", elemSelectNotAddedConfirm_Click);
            SelectNotAddedByTxt = new StackPanel { Orientation = Orientation.Horizontal };
            AddChildren(SelectNotAddedByTxt, ElemSelectNotAdded, ElemSelectNotAddedConfirm);

            // The two radio buttons get no handlers and neither starts checked. They share
            // advancedPanel as parent and have no GroupName, so WPF keeps them exclusive.
            RbAddElems = new RadioButton { Content = "Add" };
            RbRemElements = new RadioButton { Content = "Remove" };
            Opx = new ComboBox();
            XVal = new Xceed.Wpf.Toolkit.DoubleUpDown();
            // XVal, YVal and ZVal share Dud_LostFocus, which runs whenever focus leaves any one of
            // them.
            XVal.LostFocus += Dud_LostFocus;
            Opy = new ComboBox();
            YVal = new Xceed.Wpf.Toolkit.DoubleUpDown();
            YVal.LostFocus += Dud_LostFocus;
            Opz = new ComboBox();
            ZVal = new Xceed.Wpf.Toolkit.DoubleUpDown();
            ZVal.LostFocus += Dud_LostFocus;
            // Each comparison box gets six string items, an empty string followed by the five
            // operators, so SelectedItem is one of those strings. None is selected at the start.
            foreach (ComboBox op in new[] { Opx, Opy, Opz })
                AddItems(op, "", "<", "<=", "=", ">=", ">");
            ApplyAdvSelection = NewButton("Apply", applyAdvSelection_Click);
            StackPanel advancedPanel = new StackPanel();
            AddChildren(advancedPanel, RbAddElems, RbRemElements, Opx, XVal, Opy, YVal, Opz, ZVal, ApplyAdvSelection);
            AdvancedSelection = new GroupBox { Header = "Advanced selection", Content = advancedPanel };

            StackPanel selectionPanel = new StackPanel();
            AddChildren(selectionPanel, TypeOfElem, StatAdded, Added, SelectAddedByTxt, RemoveElem, RemoveAllElem,
                AddAllElem, AddElem, SwitchElems, StatRemoved, NotAdded, SelectNotAddedByTxt, AdvancedSelection);
            TabSelection = new TabItem { Header = "Selection", Content = selectionPanel };

            #endregion Selection

            #region Options

            // ContourError starts at 1 and has no event of its own. The local Apply button, kept
            // in no field, reaches code only through applyContourError_Click.
            ContourError = new Xceed.Wpf.Toolkit.DoubleUpDown { Value = 1 };
            Button applyContourError = NewButton("Apply", applyContourError_Click);

            // Normal and Inverted are exclusive because they share palettePanel as parent. Each
            // has only a Checked handler, and neither starts checked, so no palette handler runs
            // when the window is built.
            RbNormCols = new RadioButton { Content = "Normal" };
            RbNormCols.Checked += RbNormCols_Checked;
            RbInvCols = new RadioButton { Content = "Inverted" };
            RbInvCols.Checked += RbInvCols_Checked;
            StackPanel palettePanel = new StackPanel();
            AddChildren(palettePanel, RbNormCols, RbInvCols);
            InvPalette = new GroupBox { Header = "Palette", Content = palettePanel };

            // SepProp sets the Properties button apart from the two numbering buttons. OptionPan
            // is added empty as the last child of the Options tab.
            NodeNumberingButton = NewButton("Node numbering", NodeNumberingButton_Click);
            ElementNumberingButton = NewButton("Element numbering", ElementNumberingButton_Click);
            SepProp = new Separator();
            PropertiesButton = NewButton("Properties", PropertiesButton_Click);
            OptionPan = new StackPanel();

            StackPanel optionsPanel = new StackPanel();
            AddChildren(optionsPanel, ContourError, applyContourError, InvPalette, NodeNumberingButton, ElementNumberingButton,
                SepProp, PropertiesButton, OptionPan);
            // Like the Legend tab, the Options tab wraps its panel in a ScrollViewer.
            TabOptions = new TabItem { Header = "Options", Content = new ScrollViewer { Content = optionsPanel } };

            #endregion Options

            // Tabs are added in the order they appear left to right.
            AddItems(Toolz, TabLegend, TabViewport, TabSelection, TabOptions);
        }

        #endregion Tools

        #region Menu twins

        /// <summary>
        /// The Plot and Results menus and the viewport context menu hold the toggles of the toolbars: each item
        /// shows and sets the IsChecked of its toolbar twin, whose Checked and Unchecked handlers do the work,
        /// and is shown only while its twin (or the toolbar group of a submenu) is
        /// </summary>
        private void MirrorToolbarItems()
        {
            // This has to run after the other builders. It reads fields from the toolbars, the
            // main menu and the viewport context menu, and a menu field still null here would make
            // Mirror throw a NullReferenceException when it sets IsCheckable.
            Mirror(NodesButton, NodesMenuItem);
            Mirror(SolidsButton, SolidsMenuItem, SolidsContext);
            Mirror(ElementsButtonMenuAll, ElementsMenuAll, ElementsContextAll);
            Mirror(ElementsButtonMenuBeams, ElementsMenuBeams, ElementsContextBeams);
            Mirror(ElementsButtonMenuTrusses, ElementsMenuTrusses, ElementsContextTrusses);
            Mirror(ElementsButtonMenuShells, ElementsMenuShells, ElementsContextShells);
            // ElementsContextSoils, labelled Soils in the viewport menu, is bound here to the
            // Springs twin.
            Mirror(ElementsButtonMenuSprings, ElementsMenuSprings, ElementsContextSoils);
            Mirror(ElementsButtonMenuSolids, ElementsMenuSolids, ElementsContextSolids);
            Mirror(SameButton, SameMenuItem);
            Mirror(LFiresButton, LFiresMenuItem);
            Mirror(AxesButton, LocalAxesMenuItem, LocalAxesContext);
            Mirror(FrontiersButton, FrontiersMenuItem, FrontiersContext);
            Mirror(ContourButton, ContourMenuItem, ContourContext);
            Mirror(VoidsButton, VoidsMenuItem, VoidsContext);
            Mirror(MeshButton, MeshMenuItem, MeshContext);
            Mirror(SupportsButton, ImposedDofMenuItem, SupportsContext);
            Mirror(RelaxButton, RelaxatoinsMenuItem, RelaxContext);
            Mirror(ReactionsXyzMenu, ReactionsXyzMainMenu, ReactionsXyzContext);
            Mirror(ReactionsXMenu, ReactionsXMainMenu, ReactionsXContext);
            Mirror(ReactionsYMenu, ReactionsYMainMenu, ReactionsYContext);
            Mirror(ReactionsZMenu, ReactionsZMainMenu, ReactionsZContext);
            Mirror(ReactionsNetMenu, ReactionsNetMainMenu, ReactionsNetContext);
            // Toolbar ToggleButtons and toolbar check MenuItems both serve as twins, because
            // Mirror needs only an IsChecked property on the twin.
            Mirror(TemperatureButton, TemperatureMainMenu, TemperatureContext);
            Mirror(MinTemperaturesBSButtonMenu, MinTemperaturesBSMainMenu, MinTemperaturesBSButtonContext);
            Mirror(MaxTemperaturesBSButtonMenu, MaxTemperaturesBSMainMenu, MaxTemperaturesBSButtonContext);
            Mirror(MeanTemperaturesBSButtonMenu, MeanTemperaturesBSMainMenu, MeanTemperaturesBSButtonContext);
            Mirror(DisplacementButton, DisplacementsMainMenu, DisplacementsContext);
            // The Sections leaves have a twin only in the viewport context menu, because the
            // Results menu has no Sections submenu.
            Mirror(SectionsButtonMenuAll, SectionsContextAll);
            Mirror(SectionsButtonMenuBeams, SectionsContextBeams);
            Mirror(SectionsButtonMenuShells, SectionsContextShells);
            Mirror(WarpingButton, WarpingMainMenu, WarpingContext);
            Mirror(FiberStressesButton, FiberStressesMainMenu, FiberStressesContext);
            Mirror(FiberStrainsButton, FiberStrainsMainMenu, FiberStrainsContext);
            Mirror(FiberModulusButton, FiberModulusMainMenu, FiberModulusContext);
            // From here the stress and NG stress pairs are listed by field name rather than in
            // menu order. Each call is independent, so the order of these calls does not affect
            // the menus.
            Mirror(AxialForceNxButtonMenu, AxialForceNxButtonMainMenu, AxialForceNxButtonContext);
            Mirror(AxialStiffnessButtonMenu, AxialStiffnessButtonMainMenu, AxialStiffnessButtonContext);
            Mirror(BendingForceM1ButtonMenu, BendingForceM1ButtonMainMenu, BendingForceM1ButtonContext);
            Mirror(BendingForceM1M2ButtonMenu, BendingForceM1M2ButtonMainMenu, BendingForceM1M2ButtonContext);
            Mirror(BendingForceM2ButtonMenu, BendingForceM2ButtonMainMenu, BendingForceM2ButtonContext);
            Mirror(BendingForceMxButtonMenu, BendingForceMxButtonMainMenu, BendingForceMxButtonContext);
            Mirror(BendingForceMxyButtonMenu, BendingForceMxyButtonMainMenu, BendingForceMxyButtonContext);
            Mirror(BendingForceMyButtonMenu, BendingForceMyButtonMainMenu, BendingForceMyButtonContext);
            Mirror(BendingMomentMwButtonMenu, BendingMomentMwButtonMainMenu, BendingMomentMwButtonContext);
            Mirror(BendingMomentMyButtonMenu, BendingMomentMyButtonMainMenu, BendingMomentMyButtonContext);
            Mirror(BendingMomentMzButtonMenu, BendingMomentMzButtonMainMenu, BendingMomentMzButtonContext);
            Mirror(BendingStiffnessButtonMenu, BendingStiffnessButtonMainMenu, BendingStiffnessButtonContext);
            Mirror(BendingStiffnessYButtonMenu, BendingStiffnessYButtonMainMenu, BendingStiffnessYButtonContext);
            Mirror(BendingStiffnessZButtonMenu, BendingStiffnessZButtonMainMenu, BendingStiffnessZButtonContext);
            Mirror(MembraneForceN1ButtonMenu, MembraneForceN1ButtonMainMenu, MembraneForceN1ButtonContext);
            Mirror(MembraneForceN1N2ButtonMenu, MembraneForceN1N2ButtonMainMenu, MembraneForceN1N2ButtonContext);
            Mirror(MembraneForceN2ButtonMenu, MembraneForceN2ButtonMainMenu, MembraneForceN2ButtonContext);
            Mirror(MembraneForceNxButtonMenu, MembraneForceNxButtonMainMenu, MembraneForceNxButtonContext);
            Mirror(MembraneForceNxyButtonMenu, MembraneForceNxyButtonMainMenu, MembraneForceNxyButtonContext);
            Mirror(MembraneForceNyButtonMenu, MembraneForceNyButtonMainMenu, MembraneForceNyButtonContext);
            Mirror(NGSSDAPSMaxButtonMenu, NGSSDAPSMaxButtonMainMenu, NGSSDAPSMaxButtonContext);
            Mirror(NGSSDAPSMeanButtonMenu, NGSSDAPSMeanButtonMainMenu, NGSSDAPSMeanButtonContext);
            Mirror(NGSSDCompDMaxButtonMenu, NGSSDCompDMaxButtonMainMenu, NGSSDCompDMaxButtonContext);
            Mirror(NGSSDCompDMeanButtonMenu, NGSSDCompDMeanButtonMainMenu, NGSSDCompDMeanButtonContext);
            Mirror(NGSSDEpsXMaxButtonMenu, NGSSDEpsXMaxButtonMainMenu, NGSSDEpsXMaxButtonContext);
            Mirror(NGSSDEpsXMeanButtonMenu, NGSSDEpsXMeanButtonMainMenu, NGSSDEpsXMeanButtonContext);
            Mirror(NGSSDEpsXMinButtonMenu, NGSSDEpsXMinButtonMainMenu, NGSSDEpsXMinButtonContext);
            Mirror(NGSSDEpsXYMaxButtonMenu, NGSSDEpsXYMaxButtonMainMenu, NGSSDEpsXYMaxButtonContext);
            Mirror(NGSSDEpsXYMeanButtonMenu, NGSSDEpsXYMeanButtonMainMenu, NGSSDEpsXYMeanButtonContext);
            Mirror(NGSSDEpsXYMinButtonMenu, NGSSDEpsXYMinButtonMainMenu, NGSSDEpsXYMinButtonContext);
            Mirror(NGSSDEpsYMaxButtonMenu, NGSSDEpsYMaxButtonMainMenu, NGSSDEpsYMaxButtonContext);
            Mirror(NGSSDEpsYMeanButtonMenu, NGSSDEpsYMeanButtonMainMenu, NGSSDEpsYMeanButtonContext);
            Mirror(NGSSDEpsYMinButtonMenu, NGSSDEpsYMinButtonMainMenu, NGSSDEpsYMinButtonContext);
            Mirror(NGSSDRebarsSAMaxButtonMenu, NGSSDRebarsSAMaxButtonMainMenu, NGSSDRebarsSAMaxButtonContext);
            Mirror(NGSSDRebarsSAMeanButtonMenu, NGSSDRebarsSAMeanButtonMainMenu, NGSSDRebarsSAMeanButtonContext);
            Mirror(NGSSDRebarsSAMinButtonMenu, NGSSDRebarsSAMinButtonMainMenu, NGSSDRebarsSAMinButtonContext);
            Mirror(NGSSDRebarsSEMaxButtonMenu, NGSSDRebarsSEMaxButtonMainMenu, NGSSDRebarsSEMaxButtonContext);
            Mirror(NGSSDRebarsSEMeanButtonMenu, NGSSDRebarsSEMeanButtonMainMenu, NGSSDRebarsSEMeanButtonContext);
            Mirror(NGSSDRebarsSEMinButtonMenu, NGSSDRebarsSEMinButtonMainMenu, NGSSDRebarsSEMinButtonContext);
            Mirror(NGSSDSigmaXMaxButtonMenu, NGSSDSigmaXMaxButtonMainMenu, NGSSDSigmaXMaxButtonContext);
            Mirror(NGSSDSigmaXMeanButtonMenu, NGSSDSigmaXMeanButtonMainMenu, NGSSDSigmaXMeanButtonContext);
            Mirror(NGSSDSigmaXMinButtonMenu, NGSSDSigmaXMinButtonMainMenu, NGSSDSigmaXMinButtonContext);
            Mirror(NGSSDSigmaXYMaxButtonMenu, NGSSDSigmaXYMaxButtonMainMenu, NGSSDSigmaXYMaxButtonContext);
            Mirror(NGSSDSigmaXYMeanButtonMenu, NGSSDSigmaXYMeanButtonMainMenu, NGSSDSigmaXYMeanButtonContext);
            Mirror(NGSSDSigmaXYMinButtonMenu, NGSSDSigmaXYMinButtonMainMenu, NGSSDSigmaXYMinButtonContext);
            Mirror(NGSSDSigmaYMaxButtonMenu, NGSSDSigmaYMaxButtonMainMenu, NGSSDSigmaYMaxButtonContext);
            Mirror(NGSSDSigmaYMeanButtonMenu, NGSSDSigmaYMeanButtonMainMenu, NGSSDSigmaYMeanButtonContext);
            Mirror(NGSSDSigmaYMinButtonMenu, NGSSDSigmaYMinButtonMainMenu, NGSSDSigmaYMinButtonContext);
            Mirror(NGSSDTractDMaxButtonMenu, NGSSDTractDMaxButtonMainMenu, NGSSDTractDMaxButtonContext);
            Mirror(NGSSDTractDMeanButtonMenu, NGSSDTractDMeanButtonMainMenu, NGSSDTractDMeanButtonContext);
            Mirror(ShearForceVyButtonMenu, ShearForceVyButtonMainMenu, ShearForceVyButtonContext);
            Mirror(ShearForceVzButtonMenu, ShearForceVzButtonMainMenu, ShearForceVzButtonContext);
            Mirror(SpringAxialForceNxButtonMenu, SpringAxialForceNxButtonMainMenu, SpringAxialForceNxButtonContext);
            Mirror(SpringPressureNxButtonMenu, SpringPressureNxButtonMainMenu, SpringPressureNxButtonContext);
            Mirror(TrussAxialForceNxButtonMenu, TrussAxialForceNxButtonMainMenu, TrussAxialForceNxButtonContext);
            // ShowWith without Mirror: these submenus and the Charts items only follow the
            // Visibility of the toolbar group they belong to, while the leaves inside follow their
            // own twins. A leaf shows only while both its submenu's panel and its own twin are
            // visible.
            ShowWith(ElementsPanel, ElementsMenuItem, ElementsContext);
            ShowWith(LoadsPanel, LoadsMainMenu, LoadsContext);
            ShowWith(ReactionsPanel, ReactionsMainMenu, ReactionsContext);
            ShowWith(SectionContourPanel, SectionsContext);
            ShowWith(TemperaturesBS, TemperaturesBSMainMenu, TemperaturesBSContext);
            ShowWith(Stresses, StressMainMenu, StressContext);
            ShowWith(NGStresses, NGStressMainMenu, NGStressContext);
            ShowWith(ChartsButton, ChartsMainMenu, ChartsContext);
        }

        /// <summary>
        /// Makes each item checkable and binds its IsChecked both ways to the twin. A click on the
        /// item sets the twin's IsChecked, and the twin's Checked or Unchecked handler does the
        /// work once. Example: clicking the Plot menu's Mesh item checks it, the binding sets
        /// MeshButton.IsChecked to true, and MeshButton raises Checked, which runs
        /// meshButton_Click. The item gets no handler of its own, so a handler added to it would
        /// run the work a second time.
        /// </summary>
        private static void Mirror(Control twin, params MenuItem[] items)
        {
            foreach (MenuItem item in items)
            {
                // Without IsCheckable, a click would raise Click without flipping IsChecked, and
                // the two-way binding would never carry anything to the twin.
                item.IsCheckable = true;
                // The path IsChecked is looked up on the twin's runtime type, because Control has
                // no such property; ToggleButton and MenuItem both have one. Since Source is
                // given, the item's DataContext plays no part.
                item.SetBinding(MenuItem.IsCheckedProperty, new Binding("IsChecked") { Source = twin, Mode = BindingMode.TwoWay });
                // IsEnabled is bound one way by default, so a disabled twin greys out its items,
                // but no item can change the twin. The twin's IsEnabled is its effective value,
                // which WPF already lowers when a parent is disabled.
                item.SetBinding(UIElement.IsEnabledProperty, new Binding("IsEnabled") { Source = twin });
            }
            // Visibility is tied last through ShowWith, so every mirrored item also hides with its
            // twin.
            ShowWith(twin, items);
        }

        /// <summary>
        /// The menu items show and hide with the toolbar item they stand for
        /// </summary>
        private static void ShowWith(UIElement twin, params MenuItem[] items)
        {
            foreach (MenuItem item in items)
            {
                // The binding copies the twin's own Visibility property, not whether the twin is
                // actually on screen. Collapsing a whole toolbar leaves the controls inside it
                // Visible, so their menu items stay shown. Visibility binds one way by default, so
                // hiding a menu item never hides the twin.
                item.SetBinding(UIElement.VisibilityProperty, new Binding("Visibility") { Source = twin });
            }
        }

        #endregion Menu twins

        #region Layout helpers

        /// <summary>
        /// Plain header item with no handler, used for submenu parents and for the items that
        /// MirrorToolbarItems binds later.
        /// </summary>
        private static MenuItem NewMenuItem(string header)
        {
            return new MenuItem { Header = header };
        }

        /// <summary>
        /// Builds the item through the one-argument overload, then subscribes the single Click
        /// handler.
        /// </summary>
        private static MenuItem NewMenuItem(string header, RoutedEventHandler onClick)
        {
            MenuItem item = NewMenuItem(header);
            item.Click += onClick;
            return item;
        }

        /// <summary>
        /// IsCheckable makes a click flip IsChecked and raise Checked or Unchecked. Those events
        /// also fire when IsChecked changes through a binding or from code, which is how a mirrored
        /// menu item reaches these handlers.
        /// </summary>
        private static MenuItem NewCheckMenuItem(string header, RoutedEventHandler onChecked, RoutedEventHandler onUnchecked)
        {
            MenuItem item = new MenuItem { Header = header, IsCheckable = true };
            item.Checked += onChecked;
            item.Unchecked += onUnchecked;
            return item;
        }

        /// <summary>
        /// Items are added in argument order. The array is of object, so Separators can sit among
        /// the MenuItems.
        /// </summary>
        private static ContextMenu NewContextMenu(params object[] items)
        {
            ContextMenu menu = new ContextMenu();
            AddItems(menu, items);
            return menu;
        }

        /// <summary>
        /// Content is an object, so a string passed here becomes the button's text.
        /// </summary>
        private static Button NewButton(object content, RoutedEventHandler onClick)
        {
            Button button = new Button { Content = content };
            button.Click += onClick;
            return button;
        }

        /// <summary>
        /// Passes one handler for both directions. Example: two clicks on NodesButton call
        /// nodesButton_Click once with IsChecked true, then once with IsChecked false.
        /// </summary>
        private static ToggleButton NewToggleButton(object content, RoutedEventHandler onToggle)
        {
            return NewToggleButton(content, onToggle, onToggle);
        }

        /// <summary>
        /// The handlers are attached while IsChecked still has its default false, so creating the
        /// button raises neither event.
        /// </summary>
        private static ToggleButton NewToggleButton(object content, RoutedEventHandler onChecked, RoutedEventHandler onUnchecked)
        {
            ToggleButton button = new ToggleButton { Content = content };
            button.Checked += onChecked;
            button.Unchecked += onUnchecked;
            return button;
        }

        /// <summary>
        /// Same handler for both directions, as with the one-handler toggle, so each change of the
        /// box runs it once.
        /// </summary>
        private static CheckBox NewCheckBox(object content, RoutedEventHandler onChanged)
        {
            CheckBox box = new CheckBox { Content = content };
            box.Checked += onChanged;
            box.Unchecked += onChanged;
            return box;
        }

        /// <summary>
        /// ItemsControl.Items accepts any object. Adding a UIElement that already has a parent
        /// makes Add throw, so each menu needs its own item instances.
        /// </summary>
        private static void AddItems(ItemsControl parent, params object[] items)
        {
            foreach (object item in items)
            {
                parent.Items.Add(item);
            }
        }

        /// <summary>
        /// Children.Add throws InvalidOperationException if the child already belongs to another
        /// panel, so one control cannot be placed in two panels.
        /// </summary>
        private static void AddChildren(Panel parent, params UIElement[] children)
        {
            foreach (UIElement child in children)
            {
                parent.Children.Add(child);
            }
        }

        #endregion Layout helpers
    }
}
