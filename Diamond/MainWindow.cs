/*
 * Sets up the main window's starting state in one constructor. It gives the model, load, step,
 * result and selection collections empty instances and resets the display flags. It builds, in
 * code, the legend panels and captions that explain plot colours and units. It then wires the
 * print, open and save dialogs around one shared PrintDocument and defines the columns of the
 * node, element, beam and shell grids. Only after that does InitializeComponent load the XAML
 * controls, which the closing steps need: the context menu name scope, drag and drop, settings,
 * column width and initial views.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Shapes;
using Diamond.Common;
using Diamond.Common.Entities;

namespace Diamond
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// withSplash defaults to false, so a caller that passes nothing skips the splash step. The
        /// order of work matters: plain state first, then WPF objects built in code, then
        /// InitializeComponent, then the steps that touch XAML-defined elements.
        /// </summary>
        public MainWindow(bool withSplash = false)
        {
            // formActive starts true while most display flags below start false; debugType starts
            // as "NO", and jmax and imax start at 1 rather than 0.
            formActive = true;
            debugType = "NO";
            jmax = 1;
            imax = 1;
            // Rect3D.Empty is WPF's empty box, and Rect3D.Union of Empty with any box returns that
            // box unchanged, so BoundTotal holds no extent until a real box is united into it.
            BoundTotal = Rect3D.Empty;
            // SelectedArea starts at (-1, -1) with zero width and height, and MouseDownPos starts
            // at (-1, -1).
            SelectedArea = new Rect(-1, -1, 0, 0);
            MouseDownPos = new Point(-1, -1);
            // The three original camera direction vectors start as zero vectors;
            // Vector3D.Normalize on a zero vector yields NaN components, so real directions must
            // be stored before they are normalized or used.
            OriginalLookDir = new Vector3D(0, 0, 0);
            OriginalRightDir = new Vector3D(0, 0, 0);
            OriginalUpDir = new Vector3D(0, 0, 0);
            isnormalpalette = true;
            // The dialogs and PrintDocument are only created here; they are configured further
            // down, where the preview, page setup and print dialogs are all pointed at this one
            // PrintDocument.
            Ofd = new Microsoft.Win32.OpenFileDialog();
            PageSetupDialog = new System.Windows.Forms.PageSetupDialog();
            PrintDialog = new System.Windows.Forms.PrintDialog();
            PrintDocument = new System.Drawing.Printing.PrintDocument();
            PrintPreviewDialog = new System.Windows.Forms.PrintPreviewDialog();
            SfdAnimation = new Microsoft.Win32.SaveFileDialog();
            SfdSave = new Microsoft.Win32.SaveFileDialog();
            HaveNHyLoads = false;
            // These collections start empty instead of null, so Count and foreach work on them
            // before any model has been read.
            Sames = new List<SameDef>();
            Materials = new List<string>();
            TrussSectionTypeNames = new List<string>();
            BeamSectionTypeNames = new List<string>();
            ShellSectionTypeNames = new List<string>();
            ShellSectionTypeZ0 = new List<double>();
            ListOfBeamRelaxTypes = new List<RelaxBeam>();
            // Functions is a HashSet, so adding a name already present is ignored and lookups by
            // name take constant time on average.
            Functions = new HashSet<string>();
            // Each load-vector map has two levels: an outer string key leads to an inner
            // dictionary keyed by int, whose values are lists of doubles, or TrapLoad objects for
            // the trapezoidal maps. Both levels need a key check, since indexing a missing key on
            // a Dictionary throws KeyNotFoundException.
            LoadVectorsNodeload = new Dictionary<string, Dictionary<int, List<double>>>();
            LoadVectorsDistrbeam = new Dictionary<string, Dictionary<int, List<double>>>();
            LoadVectorsDistrshell = new Dictionary<string, Dictionary<int, List<double>>>();
            //trapezoïdal linear loads
            LoadVectorsTrapLocalBeam = new Dictionary<string, Dictionary<int, TrapLoad>>();
            LoadVectorsTrapGlobalBeam = new Dictionary<string, Dictionary<int, TrapLoad>>();

            Cddls = new List<string>();

            Edges = new List<Point3D>();
            // Each entry of these lists maps Facet to Element, so facet matching follows Facet's
            // own equality and hash code; both lists start with no entries.
            ElemByFacet = new List<Dictionary<Facet, Element>>();
            ElemDisplacedByFacet = new List<Dictionary<Facet, Element>>();

            // SHSTThicks holds one inner list of doubles per entry and starts empty alongside
            // SHSTNThick; nothing here keeps their counts in step.
            SHSTNThick = new List<int>();
            SHSTThicks = new List<List<double>>();

            Fixations = new List<Fixation>();
            ListFrontiers = new List<string>();
            ListVoids = new List<int>();

            loadFunctiosnPlotted = new Dictionary<string, LoadFunctionPlot>();

            // The element, warping, temperature and TVoid display toggles all start off, as do
            // HyLoads and the three fiber result toggles below.
            Elements = false;
            Warping = false;
            Temperature = false;
            TVoid = false;

            HyLoads = false;

            FiberStresses = false;
            FiberStrains = false;
            FiberModulus = false;

            // Each Added/NotAdded pair is a SortedSet, so entries enumerate in ascending order and
            // a duplicate Add returns false and leaves the set unchanged; adding 12, 3 and 12
            // enumerates as 3, 12.
            NodesAdded = new SortedSet<int>();
            NodesNotAdded = new SortedSet<int>();
            BeamsAdded = new SortedSet<int>();
            BeamsNotAdded = new SortedSet<int>();
            ShellsAdded = new SortedSet<int>();
            ShellsNotAdded = new SortedSet<int>();

            SpringsAdded = new SortedSet<int>();
            SpringsNotAdded = new SortedSet<int>();

            TrussesAdded = new SortedSet<int>();
            TrussesNotAdded = new SortedSet<int>();

            SolidsAdded = new SortedSet<int>();
            SolidsNotAdded = new SortedSet<int>();

            // The property and material sets hold strings ordered by the default string comparer,
            // not numerically, so "10" enumerates before "9".
            BeamGeoPropAdded = new SortedSet<string>();
            BeamGeoPropNotAdded = new SortedSet<string>();
            TrussGeoPropAdded = new SortedSet<string>();
            TrussGeoPropNotAdded = new SortedSet<string>();
            ShellGeoPropAdded = new SortedSet<string>();
            ShellGeoPropNotAdded = new SortedSet<string>();

            MaterialsAdded = new SortedSet<string>();
            MaterialsNotAdded = new SortedSet<string>();

            // TypeScenario starts at Scenario.None, the value tested by the last step of this
            // constructor. In this group HasSAME is the only flag that starts true.
            TypeScenario = Scenario.None;
            HasElemTemp = false;
            HasHasemi = false;
            HasLocafi = false;
            HasSAME = true;
            HasDefVectors = false;
            // StepsLFireLOCAFI and StepsLFireHASEMI are lists of lists, so each inner
            // List<StepLFire> must be created and added before steps can go into it.
            StepsDisp = new List<StepDisp>();
            StepsTempOld = new List<StepTempOld>();
            StepsTemp = new List<StepTemp>();
            StepsLFireLOCAFI = new List<List<StepLFire>>();
            StepsLFireHASEMI = new List<List<StepLFire>>();
            SecsTemp = new List<SectionTemps>();

            StepsValuesInFibers = new List<StepValuesInFibers>();

            Warpings = new List<double>();

            // DrawInit starts true, unlike most of the boolean display state set here.
            DrawInit = true;

            listOfBeamElems = new List<int>();
            ListOfThirdNodes = new List<int>();
            // Each label-activation map keys an int to a bool. Reading a key that was never stored
            // throws, so ContainsKey or TryGetValue is needed before indexing.
            LabelsActivatedInBeams = new Dictionary<int, bool>();
            LabelsActivatedInTrusses = new Dictionary<int, bool>();
            LabelsActivatedInShells = new Dictionary<int, bool>();
            LabelsActivatedInSprings = new Dictionary<int, bool>();
            LabelsActivatedInNodes = new Dictionary<int, bool>();

            // Displacement labels for the X, Y and Z directions all start inactive.
            LabelDispActivX = false;
            LabelDispActivY = false;
            LabelDispActivZ = false;

            // These panels and grids are built in code rather than XAML, so they exist before
            // InitializeComponent and can be filled below. A WPF element can have only one logical
            // parent, so each can sit in one container at a time.
            Sp = new StackPanel();
            SpRes = new StackPanel();
            GridNodes = new DataGrid();
            GridElems = new DataGrid();
            GridMnv_2D = new DataGrid();
            GridMnv_3D = new DataGrid();
            GridMxShell = new DataGrid();
            GridNxShell = new DataGrid();
            GridFiberStresses = new DataGrid();
            _spTemp = new StackPanel();
            _spWarp = new StackPanel();
            _spDisp = new StackPanel();
            _spForcesInBeams = new StackPanel();
            _spStressesInShells = new StackPanel();
            _spNGSSDInShells = new StackPanel();
            _spFiberStresses = new StackPanel();
            _spFiberStrains = new StackPanel();
            _spFiberModulus = new StackPanel();
            _panAxialStiffness = new StackPanel();
            _panAxialForce = new StackPanel();
            _panBendingMom = new StackPanel();
            _panBendingStiffness = new StackPanel();
            _panShearForce = new StackPanel();
            _panMembraneForce = new StackPanel();
            _panBendingForce = new StackPanel();
            _spDispValues = new StackPanel();
            _spReactionsValues = new StackPanel();
            _spSpringsForceValues = new StackPanel();
            _spSpringsPressureValues = new StackPanel();
            _spPonctLoadsValues = new StackPanel();
            _spDistLoadsValues = new StackPanel();
            _spTrapLocalLoadsValues = new StackPanel();
            _spHyLoadsValues = new StackPanel();
            _spTrapGlobalLoadsValues = new StackPanel();
            _spSurfLoadsValues = new StackPanel();

            // Legend captions are created once as bold TextBlocks with fixed upper-case text;
            // being single instances, each can be shown in only one panel at a time.
            _legendNodesPlot = new TextBlock() {Text = "NODES PLOT", FontWeight = System.Windows.FontWeights.Bold };
            _legendBeamsPlot = new TextBlock() { Text = "BEAMS PLOT", FontWeight = System.Windows.FontWeights.Bold };
            _legendShellsPlot = new TextBlock() { Text = "SHELLS PLOT", FontWeight = System.Windows.FontWeights.Bold };
            _legendSpringsPlot = new TextBlock() { Text = "SPRINGS PLOT", FontWeight = System.Windows.FontWeights.Bold };
            _legendTrussesPlot = new TextBlock() { Text = "TRUSSES PLOT", FontWeight = System.Windows.FontWeights.Bold };
            _legendSolidPlot = new TextBlock() { Text = "SOLIDS PLOT", FontWeight = System.Windows.FontWeights.Bold };
            _legendFrontiersPlot = new TextBlock() { Text = "FRONTIERS PLOT", FontWeight = System.Windows.FontWeights.Bold };
            _legendVoidsPlot = new TextBlock() { Text = "VOIDS PLOT", FontWeight = System.Windows.FontWeights.Bold };

            _legendRelaxPlot = new TextBlock() { Text = "RELAXATIONS PLOT", FontWeight = System.Windows.FontWeights.Bold };

            _legendContourPlot = new TextBlock() { Text = "CONTOUR PLOT", FontWeight = System.Windows.FontWeights.Bold };
            _legendMesh = new TextBlock() { Text = "MESH PLOT", FontWeight = System.Windows.FontWeights.Bold };

            _legendSupportPlot = new TextBlock() { Text = "IMPOSED DOF PLOT", FontWeight = System.Windows.FontWeights.Bold };
            _legendReactionsPlot = new TextBlock() { Text = "REACTIONS PLOT", FontWeight = System.Windows.FontWeights.Bold };
            _legendLoadsPlot = new TextBlock() { Text = "LOADS PLOT", FontWeight = System.Windows.FontWeights.Bold };
            _legendDistributedLoadsPlot = new TextBlock() { Text = "DISTRIBUTED LOADS PLOT", FontWeight = System.Windows.FontWeights.Bold };
            _legendTrapGlobalLoadsPlot = new TextBlock() { Text = "TRAP. LOADS GLOBAL AXES", FontWeight = System.Windows.FontWeights.Bold };
            _legendTrapLocalLoadsPlot = new TextBlock() { Text = "TRAP. LOADS LOCAL AXES", FontWeight = System.Windows.FontWeights.Bold };
            _legendHyLoadsPlot = new TextBlock() { Text = "HYDROSTATIC LOADS", FontWeight = System.Windows.FontWeights.Bold };
            _legendTemperaturePlot = new TextBlock() { Text = "TEMPERATURES PLOT", FontWeight = System.Windows.FontWeights.Bold };
            _legendTemperatureMinPlot = new TextBlock() { Text = "MIN TEMPERATURES PLOT", FontWeight = System.Windows.FontWeights.Bold };
            _legendTemperatureMaxPlot = new TextBlock() { Text = "MAX TEMPERATURES PLOT", FontWeight = System.Windows.FontWeights.Bold };
            _legendTemperatureMeanPlot = new TextBlock() { Text = "MEAN TEMPERATURES PLOT", FontWeight = System.Windows.FontWeights.Bold };
            _legendDisplacementPlot = new TextBlock() { Text = "DISPLACEMENT PLOT", FontWeight = System.Windows.FontWeights.Bold };
            _legendDispValuesPlot = new TextBlock() { Text = "DISPLACEMENT VALUES PLOT", FontWeight = System.Windows.FontWeights.Bold };
            _legendWarpingPlot = new TextBlock() { Text = "WARPING PLOT", FontWeight = System.Windows.FontWeights.Bold };
            _legendNGSA = new TextBlock() { Text = "SHELL AND REBARS STRAINS PLOT", FontWeight = System.Windows.FontWeights.Bold };
            _legendNGSE = new TextBlock() { Text = "SHELL AND REBARS STRESSES PLOT", FontWeight = System.Windows.FontWeights.Bold };
            _legendNGDA = new TextBlock() { Text = "SHELL DAMAGE PLOT", FontWeight = System.Windows.FontWeights.Bold };

            _legendAxialStiffness = new TextBlock() { Text = "BEAM AXIAL STIFFNESS PLOT", FontWeight = System.Windows.FontWeights.Bold };
            _legendBendingStiffness = new TextBlock() { Text = "BEAM BENDING STIFFNESS PLOT", FontWeight = System.Windows.FontWeights.Bold };
            _legendBendingStiffnessY = new TextBlock() { Text = "BEAM BENDING STIFFNESS Z PLOT", FontWeight = System.Windows.FontWeights.Bold };
            _legendBendingStiffnessZ = new TextBlock() { Text = "BEAM BENDING STIFFNESS Y PLOT", FontWeight = System.Windows.FontWeights.Bold };
            _legendAxialForceNx = new TextBlock() { Text = "BEAM AXIAL FORCE NX PLOT", FontWeight = System.Windows.FontWeights.Bold };
            _legendShearForceVz = new TextBlock() { Text = "SHEAR FORCE VZ PLOT", FontWeight = System.Windows.FontWeights.Bold };
            _legendBendingMomentMz = new TextBlock() { Text = "BENDING MOMENT MZ PLOT", FontWeight = System.Windows.FontWeights.Bold };
            _legendShearForceVy = new TextBlock() { Text = "SHEAR FORCE VY PLOT", FontWeight = System.Windows.FontWeights.Bold };
            _legendBendingMomentMy = new TextBlock() { Text = "BENDING MOMENT MY PLOT", FontWeight = System.Windows.FontWeights.Bold };
            _legendBendingMomentMw = new TextBlock() { Text = "BENDING MOMENT MW PLOT", FontWeight = System.Windows.FontWeights.Bold };
            _legendTrussAxialForceNx = new TextBlock() { Text = "TRUSS AXIAL FORCE NX PLOT", FontWeight = System.Windows.FontWeights.Bold };
            _legendSpringAxialForceNx = new TextBlock() { Text = "SPRING AXIAL FORCE NX PLOT", FontWeight = System.Windows.FontWeights.Bold };
            _legendSpringPressureNx = new TextBlock() { Text = "SPRING PRESSURE NX PLOT", FontWeight = System.Windows.FontWeights.Bold };
            _legendMembraneForceNx = new TextBlock() { Text = "MEMBRANE FORCE NX PLOT", FontWeight = System.Windows.FontWeights.Bold };
            _legendMembraneForceNy = new TextBlock() { Text = "MEMBRANE FORCE NY PLOT", FontWeight = System.Windows.FontWeights.Bold };
            _legendMembraneForceNxy = new TextBlock() { Text = "MEMBRANE FORCE NXY PLOT", FontWeight = System.Windows.FontWeights.Bold };
            _legendMembraneForceN1 = new TextBlock() { Text = "MEMBRANE FORCE N1 PLOT", FontWeight = System.Windows.FontWeights.Bold };
            _legendMembraneForceN2 = new TextBlock() { Text = "MEMBRANE FORCE N2 PLOT", FontWeight = System.Windows.FontWeights.Bold };
            _legendMembraneForceN1N2 = new TextBlock() { Text = "MEMBRANE FORCE N1N2 PLOT", FontWeight = System.Windows.FontWeights.Bold };
            _legendBendingForceMx = new TextBlock() { Text = "SHELL BENDING FORCE MX PLOT", FontWeight = System.Windows.FontWeights.Bold };
            _legendBendingForceMy = new TextBlock() { Text = "SHELL BENDING FORCE MY PLOT", FontWeight = System.Windows.FontWeights.Bold };
            _legendBendingForceMxy = new TextBlock() { Text = "SHELL BENDING FORCE MXY PLOT", FontWeight = System.Windows.FontWeights.Bold };
            _legendBendingForceM1 = new TextBlock() { Text = "SHELL BENDING FORCE M1 PLOT", FontWeight = System.Windows.FontWeights.Bold };
            _legendBendingForceM2 = new TextBlock() { Text = "SHELL BENDING FORCE M2 PLOT", FontWeight = System.Windows.FontWeights.Bold };
            _legendBendingForceM1M2 = new TextBlock() { Text = "SHELL BENDING FORCE M1M2 PLOT", FontWeight = System.Windows.FontWeights.Bold };
            _legendLocalAxesPlot = new TextBlock() { Text = "LOCAL AXES PLOT", FontWeight = System.Windows.FontWeights.Bold };
            // These four captions tell the initial configuration from the displaced one, and
            // results drawn on the initial shape from results drawn on the displaced shape.
            _legendStructInitConf = new TextBlock() { Text = "INITIAL CONFIGURATION", FontWeight = System.Windows.FontWeights.Bold };
            _legendStructDispConf = new TextBlock() { Text = "DISPLACED CONFIGURATION", FontWeight = System.Windows.FontWeights.Bold };
            _legendResultsNotDispPlot = new TextBlock() { Text = "RESULTS ON INITIAL CONF.", FontWeight = System.Windows.FontWeights.Bold };
            _legendResultstDispPlot = new TextBlock() { Text = "RESULTS ON DISPLACED CONF.", FontWeight = System.Windows.FontWeights.Bold };

            _legendFiberStressesPlot = new TextBlock() { Text = "FIBER STRESSES PLOT", FontWeight = System.Windows.FontWeights.Bold };
            _legendFiberStrainsPlot = new TextBlock() { Text = "FIBER STRAINS PLOT", FontWeight = System.Windows.FontWeights.Bold };
            _legendFiberModulusPlot = new TextBlock() { Text = "FIBER TANGENT MODULUS PLOT", FontWeight = System.Windows.FontWeights.Bold };
            // _legendFiberBeamGaussPlot is the only caption in this constructor created with
            // Regular rather than Bold weight.
            _legendFiberBeamGaussPlot = new TextBlock() { Text = "FIBER TANGENT MODULUS PLOT", FontWeight = System.Windows.FontWeights.Regular };

            codeVersion = "ZENVOLIN";
            flagVersion = "2016";
            // Setting the data-binding trace level to Critical hides the Warning and Error
            // messages WPF writes when a binding path cannot be resolved, such as an index binding
            // on a row that is too short. The switch is static, so it affects every binding in the
            // process, not just this window.
            System.Diagnostics.PresentationTraceSources.DataBindingSource.Switch.Level = System.Diagnostics.SourceLevels.Critical;
            // Each legend panel starts with an empty bold TextBlock as a spacer line, then a bold
            // title carrying the unit, for example N for axial stiffness and force, Nm2 for
            // bending stiffness and N.m for bending moments.
            _panAxialStiffness.Children.Add(new TextBlock() { Text = "", FontWeight = System.Windows.FontWeights.Bold });
            _panAxialStiffness.Children.Add(new TextBlock() { Text = "Axial Stiffness in N", FontWeight = System.Windows.FontWeights.Bold });
            var wp = new WrapPanel();
            wp.Children.Add(new Rectangle() { Width = 80, Height = 20, Fill = new SolidColorBrush(Colors.Bisque), Stroke = Brushes.Black });
            _panBendingStiffness.Children.Add(new TextBlock() { Text = "", FontWeight = System.Windows.FontWeights.Bold });
            _panBendingStiffness.Children.Add(new TextBlock() { Text = "Stiffness Moment in Nm2", FontWeight = System.Windows.FontWeights.Bold });
            wp = new WrapPanel();
            wp.Children.Add(new Rectangle() { Width = 80, Height = 20, Fill = new SolidColorBrush(Colors.Bisque), Stroke = Brushes.Black });

            // The axial force key pairs an 80 by 20 Bisque swatch with tension (N > 0) and a
            // Lavender one with compression (N < 0). The variable wp is reused, so each WrapPanel
            // has to be added to its panel before wp is given a new instance.
            _panAxialForce.Children.Add(new TextBlock() { Text = "", FontWeight = System.Windows.FontWeights.Bold });
            _panAxialForce.Children.Add(new TextBlock() { Text = "Axial forces in N", FontWeight = System.Windows.FontWeights.Bold });
            wp = new WrapPanel();
            wp.Children.Add(new Rectangle() { Width = 80, Height = 20, Fill = new SolidColorBrush(Colors.Bisque), Stroke = Brushes.Black });
            wp.Children.Add(new TextBlock() { Text = " N > 0 (Tension)" });
            _panAxialForce.Children.Add(wp); wp = new WrapPanel();
            wp.Children.Add(new Rectangle() { Width = 80, Height = 20, Fill = new SolidColorBrush(Colors.Lavender), Stroke = Brushes.Black });
            wp.Children.Add(new TextBlock() { Text = " N < 0 (Compression)" });
            _panAxialForce.Children.Add(wp);

            // For bending moments, shear forces and the value panels that follow, only the spacer,
            // the title and an empty WrapPanel are added at this point.
            _panBendingMom.Children.Add(new TextBlock() { Text = "", FontWeight = System.Windows.FontWeights.Bold });
            _panBendingMom.Children.Add(new TextBlock() { Text = "Bending moments in N.m", FontWeight = System.Windows.FontWeights.Bold });
            wp = new WrapPanel();
            _panBendingMom.Children.Add(wp);

            _panShearForce.Children.Add(new TextBlock() { Text = "", FontWeight = System.Windows.FontWeights.Bold });
            _panShearForce.Children.Add(new TextBlock() { Text = "Shear forces in N", FontWeight = System.Windows.FontWeights.Bold });
            wp = new WrapPanel();
            _panShearForce.Children.Add(wp);

            _spDispValues.Children.Add(new TextBlock() { Text = "", FontWeight = System.Windows.FontWeights.Bold });
            _spDispValues.Children.Add(new TextBlock() { Text = "Displacements labels in mm", FontWeight = System.Windows.FontWeights.Bold });
            wp = new WrapPanel();
            _spDispValues.Children.Add(wp);

            _spReactionsValues.Children.Add(new TextBlock() { Text = "", FontWeight = System.Windows.FontWeights.Bold });
            _spReactionsValues.Children.Add(new TextBlock() { Text = "Reactions in N", FontWeight = System.Windows.FontWeights.Bold });
            wp = new WrapPanel();
            _spReactionsValues.Children.Add(wp);

            _spSpringsForceValues.Children.Add(new TextBlock() { Text = "", FontWeight = System.Windows.FontWeights.Bold });
            _spSpringsForceValues.Children.Add(new TextBlock() { Text = "Forces in springs in N", FontWeight = System.Windows.FontWeights.Bold });
            wp = new WrapPanel();
            _spSpringsForceValues.Children.Add(wp);

            _spSpringsPressureValues.Children.Add(new TextBlock() { Text = "", FontWeight = System.Windows.FontWeights.Bold });
            _spSpringsPressureValues.Children.Add(new TextBlock() { Text = "Pressure in springs in N/m2", FontWeight = System.Windows.FontWeights.Bold });
            wp = new WrapPanel();
            _spSpringsPressureValues.Children.Add(wp);

            _spPonctLoadsValues.Children.Add(new TextBlock() { Text = "", FontWeight = System.Windows.FontWeights.Bold });
            _spPonctLoadsValues.Children.Add(new TextBlock() { Text = "Ponctual loads in N", FontWeight = System.Windows.FontWeights.Bold });
            wp = new WrapPanel();
            _spPonctLoadsValues.Children.Add(wp);

            _spDistLoadsValues.Children.Add(new TextBlock() { Text = "", FontWeight = System.Windows.FontWeights.Bold });
            _spDistLoadsValues.Children.Add(new TextBlock() { Text = "Distributed loads in N/m", FontWeight = System.Windows.FontWeights.Bold });
            wp = new WrapPanel();
            _spDistLoadsValues.Children.Add(wp);

            _spSurfLoadsValues.Children.Add(new TextBlock() { Text = "", FontWeight = System.Windows.FontWeights.Bold });
            _spSurfLoadsValues.Children.Add(new TextBlock() { Text = "Surface loads in N/m2", FontWeight = System.Windows.FontWeights.Bold });
            wp = new WrapPanel();
            _spSurfLoadsValues.Children.Add(wp);

            // The membrane and bending force keys have no spacer or title rows, only colour
            // swatches: Blue marks negative values and Red marks positive ones.
            wp = new WrapPanel();
            wp.Children.Add(new Rectangle() { Width = 80, Height = 20, Fill = new SolidColorBrush(Colors.Blue), Stroke = Brushes.Black });
            wp.Children.Add(new TextBlock() { Text = " - Membrane Force" });
            _panMembraneForce.Children.Add(wp);
            wp = new WrapPanel();
            wp.Children.Add(new Rectangle() { Width = 80, Height = 20, Fill = new SolidColorBrush(Colors.Red), Stroke = Brushes.Black });
            wp.Children.Add(new TextBlock() { Text = " + Membrane Force" });
            _panMembraneForce.Children.Add(wp);

            wp = new WrapPanel();
            wp.Children.Add(new Rectangle() { Width = 80, Height = 20, Fill = new SolidColorBrush(Colors.Blue), Stroke = Brushes.Black });
            wp.Children.Add(new TextBlock() { Text = " - Bending Force" });
            _panBendingForce.Children.Add(wp);
            wp = new WrapPanel();
            wp.Children.Add(new Rectangle() { Width = 80, Height = 20, Fill = new SolidColorBrush(Colors.Red), Stroke = Brushes.Black });
            wp.Children.Add(new TextBlock() { Text = " + Bending Force" });
            _panBendingForce.Children.Add(wp);

            // The splash step runs before the title, the dialogs and the grid columns are set and
            // before InitializeComponent, so the window's XAML controls do not exist yet while it
            // is shown.
            if (withSplash) new SplashScreen().ShowDialog();
            // The title is progName and progYear from application settings joined by a single
            // space.
            Title = Diamond.Properties.Settings.Default.progName + " " + Diamond.Properties.Settings.Default.progYear;

            // The preview window opens with a 400 by 300 client area centred on the screen, stays
            // hidden until shown, and renders its pages with anti-aliasing.
            PrintPreviewDialog.AutoScrollMargin = new System.Drawing.Size(0, 0);
            PrintPreviewDialog.AutoScrollMinSize = new System.Drawing.Size(0, 0);
            PrintPreviewDialog.ClientSize = new System.Drawing.Size(400, 300);
            PrintPreviewDialog.Document = PrintDocument;
            PrintPreviewDialog.Enabled = true;
            PrintPreviewDialog.Name = "printPreviewDialog";
            PrintPreviewDialog.UseAntiAlias = true;
            PrintPreviewDialog.Visible = false;
            PrintPreviewDialog.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;

            // Document must be assigned before PageSettings is used: assigning it gives the dialog
            // the document's default page settings, and without it PageSettings is null and
            // setting Landscape would throw NullReferenceException. Margins are in hundredths of
            // an inch, so (0, 0, 0, 0) removes them all, while EnableMetric shows margin values in
            // millimetres.
            PageSetupDialog.Document = PrintDocument;
            PageSetupDialog.EnableMetric = true;
            PageSetupDialog.PageSettings.Landscape = true;
            PageSetupDialog.PageSettings.Margins = new System.Drawing.Printing.Margins(0, 0, 0, 0);

            // Each page the shared PrintDocument renders, for the preview as well as for a
            // printer, raises PrintPage and so runs printDocument_PrintPage.
            PrintDocument.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocument_PrintPage);

            // AllowSomePages enables a page range, PrintToFile ticks the print-to-file box, and
            // UseEXDialog selects the newer Windows print dialog. Assigning
            // PageSetupDialog.PrinterSettings leaves both dialogs holding the same PrinterSettings
            // object.
            PrintDialog.AllowSomePages = true;
            PrintDialog.Document = PrintDocument;
            PrintDialog.PrintToFile = true;
            PrintDialog.UseEXDialog = true;
            PrintDialog.PrinterSettings = PageSetupDialog.PrinterSettings;

            // Filter strings alternate a description and a pattern, separated by bars. FilterIndex
            // counts pairs from 1, so the default choice here is the XML pair. With
            // RestoreDirectory false, the current directory stays wherever a dialog last left it.
            Ofd.Filter = "xml files (*.xml)|*.xml|All files (*.*)|*.*";
            Ofd.RestoreDirectory = false;
            Ofd.Title = "Ouvrir";
            SfdAnimation.Filter = "avi file (*.avi)|*.avi";
            SfdAnimation.RestoreDirectory = false;
            SfdAnimation.Title = "Save Animation";
            // SfdSave lists five image formats in the order bmp, gif, jpg, png, tif, so
            // FilterIndex 1 to 5 names the chosen format in that order.
            SfdSave.Filter = "Windows Bitmap (*.bmp)|*.bmp|GIF (*.gif)|*.gif|JPEG  (*.jpg)|*.jpg|Portable Network Graphic (*.png)|*.png|TIFF file (*.tif)|*.tif";
            SfdSave.RestoreDirectory = false;
            SfdSave.Title = "Enregistrer sous";

            // GridNodes and GridElems leave AutoGenerateColumns at the DataGrid default of true,
            // unlike the result grids below. Their columns bind by property name, so row objects
            // need Node, Coordinates and Displaced, or Element, MadeOfNodes, Properties and
            // Displaced; MadeOfNodes appears under the header "Nodes".
            GridNodes.Columns.Add(new DataGridTextColumn() { Header = "Node", Binding = new Binding("Node") });
            GridNodes.Columns.Add(new DataGridTextColumn() { Header = "Coordinates", Binding = new Binding("Coordinates") });
            GridNodes.Columns.Add(new DataGridTextColumn() { Header = "Displaced", Binding = new Binding("Displaced") });

            GridElems.Columns.Add(new DataGridTextColumn() { Header = "Element", Binding = new Binding("Element") });
            GridElems.Columns.Add(new DataGridTextColumn() { Header = "Nodes", Binding = new Binding("MadeOfNodes") });
            GridElems.Columns.Add(new DataGridTextColumn() { Header = "Properties", Binding = new Binding("Properties") });
            GridElems.Columns.Add(new DataGridTextColumn() { Header = "Displaced", Binding = new Binding("Displaced") });

            // The result grids bind through the indexer: "[0]" calls the row's indexer with 0, so
            // each row must be an indexable collection in the column order shown. The 2D beam grid
            // reads positions 0 to 3, and a missing position fails its binding and leaves the cell
            // empty rather than throwing.
            GridMnv_2D.AutoGenerateColumns = false;
            GridMnv_2D.Margin = new Thickness(20, 0, 0, 0);
            GridMnv_2D.Columns.Add(new DataGridTextColumn() { Header = "Number of Gauss", Binding = new Binding("[0]") });
            GridMnv_2D.Columns.Add(new DataGridTextColumn() { Header = "Axial Force", Binding = new Binding("[1]") });
            GridMnv_2D.Columns.Add(new DataGridTextColumn() { Header = "Shear Force", Binding = new Binding("[2]") });
            GridMnv_2D.Columns.Add(new DataGridTextColumn() { Header = "Bending Moment", Binding = new Binding("[3]") });

            // The 3D beam grid needs eight positions per row, 0 to 7. The first four follow the 2D
            // layout, and Vy, My, Mw and Mr2 come after them.
            GridMnv_3D.AutoGenerateColumns = false;
            GridMnv_3D.Margin = new Thickness(20, 0, 0, 0);
            GridMnv_3D.Columns.Add(new DataGridTextColumn() { Header = "Number of Gauss", Binding = new Binding("[0]") });
            GridMnv_3D.Columns.Add(new DataGridTextColumn() { Header = "Axial Force", Binding = new Binding("[1]") });
            GridMnv_3D.Columns.Add(new DataGridTextColumn() { Header = "Shear Force Vz", Binding = new Binding("[2]") });
            GridMnv_3D.Columns.Add(new DataGridTextColumn() { Header = "Bending Moment Mz", Binding = new Binding("[3]") });
            GridMnv_3D.Columns.Add(new DataGridTextColumn() { Header = "Shear Force Vy", Binding = new Binding("[4]") });
            GridMnv_3D.Columns.Add(new DataGridTextColumn() { Header = "Bending Moment My", Binding = new Binding("[5]") });
            GridMnv_3D.Columns.Add(new DataGridTextColumn() { Header = "Bending Moment Mw", Binding = new Binding("[6]") });
            GridMnv_3D.Columns.Add(new DataGridTextColumn() { Header = "Radial Moment Mr2", Binding = new Binding("[7]") });

            // The membrane and bending shell grids share one seven-position layout. Position 0 is
            // the integration point, 1 to 3 the x, y and xy components, 4 and 5 the components
            // labelled 1 and 2, and 6 Alpha.
            GridNxShell.AutoGenerateColumns = false;
            GridNxShell.Margin = new Thickness(20, 0, 0, 0);
            GridNxShell.Columns.Add(new DataGridTextColumn() { Header = "Point Of Integration", Binding = new Binding("[0]") });
            GridNxShell.Columns.Add(new DataGridTextColumn() { Header = "Nx", Binding = new Binding("[1]") });
            GridNxShell.Columns.Add(new DataGridTextColumn() { Header = "Ny", Binding = new Binding("[2]") });
            GridNxShell.Columns.Add(new DataGridTextColumn() { Header = "Nxy", Binding = new Binding("[3]") });
            GridNxShell.Columns.Add(new DataGridTextColumn() { Header = "N1", Binding = new Binding("[4]") });
            GridNxShell.Columns.Add(new DataGridTextColumn() { Header = "N2", Binding = new Binding("[5]") });
            GridNxShell.Columns.Add(new DataGridTextColumn() { Header = "Alpha", Binding = new Binding("[6]") });

            GridMxShell.AutoGenerateColumns = false;
            GridMxShell.Margin = new Thickness(20, 0, 0, 0);
            GridMxShell.Columns.Add(new DataGridTextColumn() { Header = "Point Of Integration", Binding = new Binding("[0]") });
            GridMxShell.Columns.Add(new DataGridTextColumn() { Header = "Mx", Binding = new Binding("[1]") });
            GridMxShell.Columns.Add(new DataGridTextColumn() { Header = "My", Binding = new Binding("[2]") });
            GridMxShell.Columns.Add(new DataGridTextColumn() { Header = "Mxy", Binding = new Binding("[3]") });
            GridMxShell.Columns.Add(new DataGridTextColumn() { Header = "M1", Binding = new Binding("[4]") });
            GridMxShell.Columns.Add(new DataGridTextColumn() { Header = "M2", Binding = new Binding("[5]") });
            GridMxShell.Columns.Add(new DataGridTextColumn() { Header = "Alpha", Binding = new Binding("[6]") });

            // InitializeComponent builds the XAML-defined controls; DiamondViewport0 and Ccol3 can
            // be used only after it, so every step that touches them comes after this call.
            InitializeComponent();
            // A ContextMenu lives in its own element tree outside the window's name scope, so
            // names declared in the window would not resolve from inside it; giving the menu the
            // window's NameScope lets FindName and ElementName lookups made from the menu reach
            // them.
            NameScope.SetNameScope(DiamondViewport0.ContextMenu, NameScope.GetNameScope(this));
            // WPF raises the DragEnter and Drop events on the window only while AllowDrop is true.
            AllowDrop = true;
            DragEnter += MainWindow_DragEnter;
            Drop += MainWindow_Drop;

            IsOpenFile = false;
            IsWindowLoaded = false;
            IsLocked = false;

            // The settings calls and the steps after them run after InitializeComponent, so
            // XAML-defined controls already exist for them.
            LoadSettings();
            ApplySettings();

            // Ccol3's ActualWidth at this moment becomes its MinWidth, so the column can later
            // grow but cannot be dragged narrower than that value.
            Ccol3.MinWidth = Ccol3.ActualWidth;
            // TypeScenario was set to Scenario.None earlier in this constructor, so
            // Initialize_Views runs unless LoadSettings or ApplySettings have changed it.
            if (TypeScenario == Scenario.None || TypeScenario == Scenario.None)
                Initialize_Views();
        }
    }
}
