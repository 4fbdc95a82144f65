using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Threading;
using Diamond.Common;
using HelixToolkit.Wpf;
using Microsoft.Win32;
using OxyPlot;
using Brush = System.Windows.Media.Brush;
using Color = System.Windows.Media.Color;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;
using PrintDialog = System.Windows.Forms.PrintDialog;
using PageSetupDialog = System.Windows.Forms.PageSetupDialog;
using PrintPreviewDialog = System.Windows.Forms.PrintPreviewDialog;
using Size = System.Windows.Size;
using Point = System.Windows.Point;
using Diamond.Viewport3DExt;
using Brushes = System.Windows.Media.Brushes;
using Vector3D = System.Windows.Media.Media3D.Vector3D;
using TextGroupVisual3D = Diamond.Common.Models.TextGroupVisual3D;
using Facet = Diamond.Common.Entities.Facet;
using Element = Diamond.Common.Element;
using ToggleButton = System.Windows.Controls.Primitives.ToggleButton;
using ScrollBar = System.Windows.Controls.Primitives.ScrollBar;
using DoubleUpDown = Xceed.Wpf.Toolkit.DoubleUpDown;

namespace Diamond
{
    /// <summary>
    /// Logique d'interaction pour MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {

        /// <summary>
        /// The fullpath to the current model
        /// </summary>
        public string fileName;

        /// <summary>
        /// Most handlers return at once while this is false, so their UI events are ignored until
        /// it is set.
        /// </summary>
        private bool formActive;

        /// <summary>
        /// The global code version used
        /// </summary>
        public string codeVersion;

        /// <summary>
        /// The flag version used in the data files (I-DEAS)
        /// </summary>
        public string flagVersion;

        /// <summary>
        /// The code version used for the data files (I-DEAS)
        /// </summary>
        public int compaVersion;

        /// <summary>
        /// Which debug version is loaded (Spy or FindError)
        /// </summary>
        public string debugType;

        /// <summary>
        /// The number of planes (set to 2, 4 or 6)
        /// </summary>
        public int jmax;
 
        private int imax;

        /// <summary>
        /// The list of RotateTransform3D that concern each plane of the CAD geometry
        /// </summary>
        public List<RotateTransform3D> Rots;

        /// <summary>
        /// The RotateTransform3D of the current plane of viewport 0
        /// </summary>
        public RotateTransform3D Rot;

        /// <summary>
        /// The list of ScaleTransform3D that concern each plane of the CAD geometry
        /// </summary>
        public List<ScaleTransform3D> Scales;

        /// <summary>
        /// The ScaleTransform3D of the current plane of viewport 0
        /// </summary>
        public ScaleTransform3D Scale;

        /// <summary>
        /// The list of Trackball that concern each plane of the CAD geometry
        /// </summary>
        public List<Trackball> Tracks;

        /// <summary>
        /// The Trackball of the current plane of viewport 0
        /// </summary>
        public Trackball Track;


        /// <summary>
        /// The list of TranslateTransform3D that concern each plane of the CAD geometry
        /// </summary>
        public List<TranslateTransform3D> Transs;

        /// <summary>
        /// The TranslateTransform3D of the current plane of viewport 0
        /// </summary>
        public TranslateTransform3D Trans;

        /// <summary>
        /// The list of Transform3DGroup that concern each plane of the CAD geometry
        /// </summary>
        public List<Transform3DGroup> Transformationss;

        /// <summary>
        /// The Transform3DGroup of the current plane of viewport 0
        /// </summary>
        public Transform3DGroup Transformations;

        /// <summary>
        /// The list of OrthographicCamera that concern each plane of the CAD geometry
        /// </summary>
        public List<OrthographicCamera> Cameras;

        /// <summary>
        /// The OrthographicCamera of the current plane of viewport 0
        /// </summary>
        public OrthographicCamera Camera;

        /// <summary>
        /// The list of TextGroupVisual3D (for the global axes + copy position...) that concern each plane of the CAD geometry
        /// </summary>
        public List<TextGroupVisual3D> CopyCoordTxts;

        /// <summary>
        /// The TextGroupVisual3D (for the global axes + copy position...) of the current plane of viewport 0
        /// </summary>
        public TextGroupVisual3D CopyCoordTxt;

        /// <summary>
        /// The list of Rect3D that concern each plane of the CAD geometry
        /// </summary>
        public List<Rect3D> BoundTotals;

        /// <summary>
        /// The Rect3D for the current plane of viewport 0
        /// </summary>
        public Rect3D BoundTotal;


        /// <summary>
        /// The list (one item per CAD plane) of the list of ModelVisual3D of the beams (created in BuildBeamDiagram())
        /// </summary>
        public List<ModelVisual3D> StoreBeamDiag = new List<ModelVisual3D>();

        /// <summary>
        /// The list (one item per CAD plane) of the list of TextGroupVisual3D of the beams (created in BuildBeamDiagram())
        /// </summary>
        public List<TextGroupVisual3D> StoreBeamDiagMaxV = new List<TextGroupVisual3D>();

        /// <summary>
        /// The list (one item per CAD plane) of the list of ModelVisual3D of the beams (created in createsBeams())
        /// </summary>
        public List<ModelVisual3D> StoreBeamCol = new List<ModelVisual3D>();
        /// <summary>
        /// The list (one item per CAD plane) of the list of ModelVisual3D of the shells (created in createsShell())
        /// </summary>
        public List<ModelVisual3D> StoreShellFMCol = new List<ModelVisual3D>();

        /// <summary>
        /// The list (one item per CAD plane) of the list of ModelVisual3D of the shells (created in createsShell())
        /// </summary>
        public List<ModelVisual3D> StoreShellNGSSDCol = new List<ModelVisual3D>();


        /// <summary>
        /// The list of StackPanel for the Forces in a Beam
        /// </summary>
        public List<StackPanel> StoreSpForcesInBeams = new List<StackPanel>();

        /// <summary>
        /// The list of string that describes the legend for the stresses in beams
        /// </summary>
        public List<String> StoreCurrentBeamStress = new List<string>();

        /// <summary>
        /// The list of string that describes the legend for the NG SSD in shells
        /// </summary>
        public List<String> StoreCurrentShellNGSSD = new List<string>();

        /// <summary>
        /// The list of string that describes the legend for the Forces and Moments in shells
        /// </summary>
        public List<String> StoreCurrentShellFM = new List<string>();

        /// <summary>
        /// The list of string that describes the legend for the temperatures in beam sections
        /// </summary>
        public List<String> StoreCurrentBSTemp = new List<string>();

        /// <summary>
        /// The list (for each CAD plane) of the list of ModelVisual3D for the beam sections temperatures
        /// </summary>
        public List<ModelVisual3D> StoreBSTempCol = new List<ModelVisual3D>();

        /// <summary>
        /// The list (for each CAD plane) of the list of ModelVisual3D for the shell sections temperatures (in fact only one Plane contour will be displayed at a time)
        /// </summary>
        public List<ModelVisual3D> StoreSSTempCol = new List<ModelVisual3D>();



        /// <summary>
        /// The initial Rect of the layout GridArea (before any zoom)
        /// </summary>
        public Rect SelectedArea;

        /// <summary>
        /// The dispatcher timer for the mouse when there is no move in the viewport 0
        /// </summary>
        public DispatcherTimer TransDelayedTimer;

        /// <summary>
        /// The mouse position when moving the 3D geometry in the viewport 0
        /// </summary>
        public Point MouseDownPos;

        /// <summary>
        /// The original ModelVisual 3D transform in viewport 0
        /// </summary>
        public Vector3D OriginalLookDir;

        /// <summary>
        /// The original ModelVisual 3D transform in viewport 0
        /// </summary>
        public Vector3D OriginalRightDir;

        /// <summary>
        /// The original ModelVisual 3D transform in viewport 0
        /// </summary>
        public Vector3D OriginalUpDir;

        /// <summary>
        /// Real if the origin option is chosen (in order to plot the global axes in the origin)
        /// </summary>
        public bool GlobalAxesInOrigin;

        /// <summary>
        /// "Do We show the wait message?" Variable (avoid the actualization of the viewport1 and viewport2 before the layout is not totally loaded.
        /// (bug with openTK in viewport1 and viewport2). We use a dispatcher that first actualizes the layout then, actualizes viewport1 and viewport2.
        /// </summary>
        public bool ShowWait;

        //Special Plot tools

        public myVp curView; //Current view (viewports 0, viewport 1, viewport 2)

        /// <summary>
        /// nbView_Changed resizes the coordinate boxes of the first TotNbViews children of
        /// DiamondViewport0. grid_LayoutUpdated zooms and saves each of those views only when this
        /// is greater than 1.
        /// </summary>
        public int TotNbViews; //The total number of views  (1, 2 or 4)

        public bool IsLocked; //Is in the viewport Zoom mode

        public bool IsNewView;

        /// <summary>
        /// Set by nbView_Changed and consumed once by grid_LayoutUpdated, which clears it before
        /// re-zooming the views.
        /// </summary>
        public bool IsNewNbViews;

        /// <summary>
        /// nbView_Changed ignores selection changes until this is true.
        /// </summary>
        public bool IsWindowLoaded;

        public bool IsOpenFile;

        /// <summary>
        /// This index is 1-based: grid_LayoutUpdated passes it to SetView as is and subtracts 1 for
        /// addCoordsText. nbView_Changed expects a value from 1 to 4 to pick a grid quadrant.
        /// </summary>
        public int curViewIdx; //The index of the current view

        public int selViewIdx; //The index of the selected view

        public Color PassiveBorderColor;
        public Color ActiveBorderColor;

        public bool isnormalpalette;

        public double BBYmin;
        public double BBYmax;

        public double BBZmin;
        public double BBZmax;

        //List per beam section Pathimax

        //Coordinates
        public Point ShearCentre;
        public Point Nodeline;

        public List<List<System.Windows.Media.Media3D.Point3D>>
            BeamSectionContours; //Corners coordinates
        public List<string> BeamSectionNames;
        public List<string> BeamSingleSectionNames;
        
        public List<Point> BeamSectionNodeline;

        private int NbSectionContours;//Path length in a section < imax

        /// <summary>
        /// These lists have no initializer and stay null until a model assigns them. The
        /// dictionaries below, by contrast, exist from construction.
        /// </summary>
        public List<List<double>> BeamSectionTempMin;
        public List<List<double>> BeamSectionTempMax;
        public List<List<double>> BeamSectionTempMean;

        /// <summary>
        /// Created at construction, so they are empty rather than null before any model is read.
        /// </summary>
        public Dictionary<int, List<double>> BeamMSectionTempMin = new Dictionary<int, List<double>>();
        public Dictionary<int, List<double>> BeamMSectionTempMax = new Dictionary<int, List<double>>();
        public Dictionary<int, List<double>> BeamMSectionTempMean = new Dictionary<int, List<double>>();

        public Dictionary<int, int> BeamMSectionTempMeanNb = new Dictionary<int, int>();// Number of beams used to average the mean temp

        public List<double> AllSectionsMinTempMin;
        public List<double> AllSectionsMinTempMax;
        public List<double> AllSectionsMeanTempMin;
        public List<double> AllSectionsMeanTempMax;
        public List<double> AllSectionsMaxTempMin;
        public List<double> AllSectionsMaxTempMax;
 
        //List per shell section 
        //Z Bounds
        public List<(double, double)> ShellSectionZBounds;
        //Name
        public List<string> ShellSectionNames;
        public List<string> ShellSingleSectionNames;
        private int NbSSectionContours;//Path length in a section < imax

        public List<List<double>> ShellSectionTempMin;
        public List<List<double>> ShellSectionTempMax;
        public List<List<double>> ShellSectionTempMean;

        public Dictionary<int, List<double>> ShellMSectionTempMin = new Dictionary<int, List<double>>();
        public Dictionary<int, List<double>> ShellMSectionTempMax = new Dictionary<int, List<double>>();
        public Dictionary<int, List<double>> ShellMSectionTempMean = new Dictionary<int, List<double>>();

        public Dictionary<int, int> ShellMSectionTempMeanNb = new Dictionary<int, int>();// Number of shell sections used to average the mean temp

        //Open File Dialog
        public OpenFileDialog Ofd; //Ouvre les fichiers I-deas Universel

        //Page Setup Dialog, Print Dialog, Print Document, Print Preview Dialog

        public PageSetupDialog PageSetupDialog;
        public PrintDialog PrintDialog;
        public PrintDocument PrintDocument;

        public PrintPreviewDialog PrintPreviewDialog;

        //Pour l'enregistrement des animations et captures d'ecran
        //voir formSave

        //Pour l'enregistrement des resultats
        public SaveFileDialog SfdAnimation; //Enregistre les animations
        public SaveFileDialog SfdSave; //Enregistre tout sauf les animations  //Saves anything except animations filters


        //Sauvegarde

        public StringCollection LastFiles;
        public formAnimation frmAnim;

        public bool colorsToBeChanged = true;

        //DCODE Colors
        public Color BackgroundColor;
        public Font PlotFont;
        public Font LegendFont;

        public List<Color> ColorBeam;
        public List<Color> ColorShell;

        public List<Color> ColorBeamProps; 
        public List<Color> ColorShellProps;
        public List<Color> ColorTrussProps;

        public List<Color> ColorSolid; 

        public List<Color> ColorTruss;

        public List<Color> ColorFrontiers ;
        public List<Color> ColorRelax ;

        public Color ColorContour;
        public Color ColorMesh;
        public Color ColorVoid;
        public Color ColorLocalAxes;

        public Color ColorSection;
        public Color ColorSSection;

        public Color DistributedLoadColor;
        public Color NegativeAxialStiffnessColor;
        public Color PositiveAxialStiffnessColor;
        public Color NegativeBendingStiffnessColor;
        public Color PositiveBendingStiffnessColor;
        public Color NegativeBendingStiffnessYColor;
        public Color PositiveBendingStiffnessYColor;
        public Color NegativeBendingStiffnessZColor;
        public Color PositiveBendingStiffnessZColor;
        public Color NegativeAxialForceColor;
        public Color PositiveAxialForceColor;
        public Color BendingMomentMwColor;
        public Color BendingMomentMyColor;
        public Color BendingMomentMzColor;
        public Color ShearForceVyColor;
        public Color ShearForceVzColor;
        public Color NegativeBendingForceColor;
        public Color PositiveBendingForceColor;
        public Color NegativeMembraneForceColor;
        public Color PositiveMembraneForceColor;
        public Color PointLoadColor;
        public Color PointMLoadColor;
        public Color MnvNeutralColor;
        public Color SpringElemColor;
   
        //3D Options

        public decimal TrussLineThick;
        public decimal TrussLineOpacity;
        public decimal ShellLineThick;
        public decimal BeamLineThick;
        public decimal BeamLineOpacity;
        public decimal SpringLineThick;
        public decimal SpringLineOpacity;
        public decimal SolidLineThick;

        public decimal FrontiersLineThick;
        public decimal FrontiersLineOpacity;

        public decimal VoidsLineThick;
        public decimal VoidsLineOpacity;

        public decimal LocalAxesLineThick;
        public decimal LocalAxesLineOpacity;

        public decimal SectionLineThick;
        public decimal SectionLineOpacity;

        public decimal SSectionLineThick;
        public decimal SSectionLineOpacity;

        public decimal ContourLineThick;
        public decimal ContourLineOpacity;

        public decimal MeshLineThick;
        public decimal MeshLineOpacity;

        public decimal LabelsOffset;

        public bool DoClipBounds;

        public bool UseAa;

        public int Fps;

        public int NbThreads;

        //Informations concerning the model (nodes, elements, etc.)
        //Infos générales

        public List<double> GaussWeights = new List<double>() { 1.0, 5 / 9.0, 8 / 9.0, 5 / 9.0 };
        public int NDim;

        /// <summary>
        /// The number of nodes in the model
        /// </summary>
        public int NbNodes;

        /// <summary>
        /// The size of "SAME"
        /// </summary>
        public int NbSAME = -1;
 
        /// <summary>
        /// The number of solids in the model
        /// </summary>
        public int NbSolids = -1;

        /// <summary>
        /// The number of shells in the model
        /// </summary>
        public int NbShells = -1;

        /// <summary>
        /// The number of shell section types in the model
        /// </summary>
        public int NbShellSectionType = -1;

        /// <summary>
        /// The number of beams in the model
        /// </summary>
        public int NbBeams = -1;

        /// <summary>
        /// The number of beam section types in the model
        /// </summary>
        public int NbBeamSectionType = -1;

        /// <summary>
        /// The number of trusses in the model
        /// </summary>
        public int NbTrusses = -1;

        /// <summary>
        /// The number of truss section types in the model
        /// </summary>
        public int NbTrussSectionType = -1;

        /// <summary>
        /// The number of springs in the model
        /// </summary>
        public int NbSprings = -1;

        /// <summary>
        /// The number of integration points for shells (in plane)
        /// </summary>
        public int NIntegrationPoints = -1;

        /// <summary>
        /// The number of integration points for shells in shell thickness (especially for a composite material)
        /// </summary>
        public int NIntegrationPointsShellThickness = -1;

        /// <summary>
        /// The number of materials in the model
        /// </summary>
        public int NbMaterials = -1;

        /// <summary>
        /// The maximum number of dof per element (for an eventual Hyperball)
        /// </summary>
        public int NDofMax = -1;
        /// <summary>
        /// The number of fibers to display for the beam sections
        /// </summary>
        public int NFibers;

        /// <summary>
        /// The number of temperature voids in the model
        /// </summary>
        public int NbVoids = -1;

        /// <summary>
        /// The number of normal hydro loads
        /// </summary>
        public int NHyLoads = -1;
        /// <summary>
        /// The number of relaxations found in the results
        /// </summary>
        public int NbRelaxations = -1;

        //Information concernant ce qu'on a à lire dans le modèle

        /// <summary>
        /// Do we have shear and bending moments in beams
        /// </summary>
        public bool HaveMnvinBeams;

        /// <summary>
        /// Do we have Prnnx in shells (elements with one plane)
        /// </summary>
        public bool HavePrnnxShell;

        /// <summary>
        /// Do we have Prnmx in shells (elements with one plane)
        /// </summary>
        public bool HavePrnmxShell;

        /// <summary>
        /// Do we have EI in beams
        /// </summary>
        public bool HaveEIinBeams;

        /// <summary>
        /// Do we have Nx in trusses
        /// </summary>
        public bool HaveNinTrusses;

        /// <summary>
        /// Do we have Nx in springs
        /// </summary>
        public bool HaveNinSprings;

        /// <summary>
        /// Do we have reactions
        /// </summary>
        public bool HaveReactions;

        /// <summary>
        /// Do we have nodal loads
        /// </summary>
        public bool HaveNodeLoads;

        /// <summary>
        /// Do we have beam distributed loads
        /// </summary>
        public bool HaveBeamDistributedLoads;

        /// <summary>
        /// Do we have beam local trapezoidal loads
        /// </summary>
        public bool HaveTrapLocalLoads;

        /// <summary>
        /// Do we have beam global trapezoidal loads
        /// </summary>
        public bool HaveTrapGlobalLoads;

        /// <summary>
        /// Do we have shell distributed loads
        /// </summary>
        public bool HaveShellDistributedLoads;

        /// <summary>
        /// Do we have normal hydro loads
        /// </summary>
        public bool HaveNHyLoads;

        /// <summary>
        /// Do we have stress information in beams
        /// </summary>
        public bool HaveStressesInBeam;
        public bool HaveStrainsInBeam;
        public bool HaveModulusInBeam;

        /// <summary>
        /// Do we have NGSSD information in shells (batoz...)
        /// </summary>
        public bool HaveSSDinShells;

        /// <summary>
        /// Do we have Integration Shell Gauss for batoz elements
        /// </summary>
        public bool HaveIntegrationShellGauss;

        /// <summary>
        /// Do we have Rebars
        /// </summary>
        public bool HaveRebars;



        /// <summary>
        /// The structure with the nodes
        /// </summary>
        public List<System.Windows.Media.Media3D.Point3D> ListNodes;

        /// <summary>
        /// The structure with the solids
        /// </summary>
        public Solid[] Solids;

        /// <summary>
        /// The structure with the beams
        /// </summary>
        public Beam[] Beams;
  
        /// <summary>
        /// The structure with the "SAME"
        /// </summary>
        public List<SameDef> Sames;

        /// <summary>
        /// The structure with the shells
        /// </summary>
        public Shell[] Shells;

        /// <summary>
        /// The structure with the springs
        /// </summary>
        public Spring[] Springs;


        /// <summary>
        /// The structure with the trusses
        /// </summary>
        public Truss[] Trusses;


        /// <summary>
        /// The geometrical and material properties
        /// </summary>
        public List<string> Materials;

        public List<string> TrussSectionTypeNames;
        public List<string> BeamSectionTypeNames;

        //Shell
        public List<string> ShellSectionTypeNames;
        public List<double> ShellSectionTypeZ0;//zo value of shell section
        
        //From TYPE33 for shells
        //We need to originate for each beam the potential relaxation name

        /// <summary>
        /// The structure with the beams and the temperatures
        /// </summary>
        public List<RelaxBeam> ListOfBeamRelaxTypes;

        /// <summary>
        /// The hash set of the temperature functions
        /// </summary>
        public HashSet<string> Functions = new HashSet<string>();


        //Node Loads
        /// <summary>
        /// The list of node loads (node, Fx, Fy, Fz, MX, MY, MZ)
        /// </summary>
        public Dictionary<string, Dictionary<int, List<double>>> LoadVectorsNodeload;

        //Beam Loads

        /// <summary>
        /// The list of uniform distributed beam loads (pb = [qx, qy, qz])
        /// </summary>
        public Dictionary<string, Dictionary<int, List<double>>> LoadVectorsDistrbeam;
        /// <summary>
        /// The list of uniform distributed shell loads (qpx, qpy, qpz) 
        /// </summary>
        public Dictionary<string, Dictionary<int, List<double>>> LoadVectorsDistrshell;
        /// <summary>
        /// The list of local trapezoidal distributed beam loads
        /// </summary>
        public Dictionary<string, Dictionary<int, TrapLoad>> LoadVectorsTrapLocalBeam;
        /// <summary>
        /// The list of global trapezoidal distributed beam loads
        /// </summary>
        public Dictionary<string, Dictionary<int, TrapLoad>> LoadVectorsTrapGlobalBeam;


        public Dictionary<int, List<double>> BeamLoads;
        public Dictionary<int, TrapLoad> TrapLocalBeamLoads;
        public Dictionary<int, TrapLoad> TrapGlobalBeamLoads;

        //Shell Loads
        public Dictionary<int, List<double>> NodeLoads;
        public Dictionary<int, List<double>> ShellLoads;


        //Cddls
        /// <summary>
        /// The list of "cddls" (Calcul Damage Detail Levels: a list of levels with increasing levels, the greater level is the more precision you get)
        /// </summary>
        public List<string> Cddls;
        //Displaced Edges


        //From JMAX faces and IMAX Nodes

        /// <summary>
        /// The list of edge points used for the frontier plotting
        /// </summary>
        public List<System.Windows.Media.Media3D.Point3D> Edges;

        /// <summary>
        /// A list of Dictionary of the facet and the original element facets (undisplaced)
        /// </summary>
        public List<Dictionary<Facet, Element>> ElemByFacet;
        /// <summary>
        /// A list of Dictionary of the facet and the displaced element facets
        /// </summary>
        public List<Dictionary<Facet, Element>> ElemDisplacedByFacet;

        //Shell Section Thicknesses

        /// <summary>
        /// A list of number of shell section thicknesses for plotting Batoz shell elements for temperatures or any other results
        /// </summary>
        public List<int> SHSTNThick;
        /// <summary>
        /// A list of Shell Section Thickness up to 4 IP plus 1 IP for averaging
        /// </summary>
        public List<List<double>> SHSTThicks;

        //Faces and Fixations are the same for visible CAD geometry

        /// <summary>
        /// The structure that stores all the free faces (numbered 0 to (jmax-1))
        /// </summary>
        public List<Face> Faces;

        /// <summary>
        /// The structure that stores the fixed faces (either 0 or jmax-1)
        /// </summary>
        public List<Fixation> Fixations;



        //Frontières

        /// <summary>
        /// The structure for the frontiers
        /// </summary>
        public List<string> ListFrontiers;

        /// <summary>
        /// The structure for the temperatures voids
        /// </summary>
        public List<int> ListVoids;

        //CURVES

        //Are they rendered on the viewport or not?

        /// <summary>
        /// The structure for the load functions that are curently plotted
        /// </summary>
        public Dictionary<String, LoadFunctionPlot> loadFunctiosnPlotted = new Dictionary<string, LoadFunctionPlot>();

        //Specials show or not
        //Polices pour les noms d'éléments et les numéros de noeuds
        //Changer la police pour les noeuds, les éléments, le Global Axes et les Element Axes

        //What to plot?? :)
        public bool NodeNumbering;
        public bool ElementNumbering;
        public bool Mesh;
        public bool GeomOrMatProperties;
        /// <summary>
        /// Mirrors SwitchDisp; a null IsChecked gives false.
        /// </summary>
        public bool NodesSwitched;
        public bool Contour;
        public bool Voids;
        public bool LocalAxes;
        public bool Supports;
        public bool PonctualLoads;
        public bool DistributedLoads;
        public bool TrapGlobalLoads;
        public bool TrapLocalLoads;
        public bool Nodes;
        public bool SAME;
        public bool LFires;
        public bool Frontiers;
        public bool Reactions;
        public bool Loads;
        public bool Relax;
        public bool Elements;
        public bool Displacement;
        public bool Warping;
        public bool Temperature;
        public bool TVoid;
        /// <summary>
        /// Mirrors HyLoadsButton; a null IsChecked gives false.
        /// </summary>
        public bool HyLoads;
        public bool FiberStresses;
        public bool FiberStrains;
        public bool FiberModulus;



        //Places variables where the node and element selection will store
        /// <summary>
        /// The list of actual nodes plotted
        /// </summary>
        public SortedSet<int> NodesAdded;

        /// <summary>
        /// The list of actual nodes not plotted
        /// </summary>
        public SortedSet<int> NodesNotAdded;

        /// <summary>
        /// The list of actual beams plotted
        /// </summary>
        public SortedSet<int> BeamsAdded;

        /// <summary>
        /// The list of actual beams not plotted
        /// </summary>
        public SortedSet<int> BeamsNotAdded;

        /// <summary>
        /// The list of actual shells plotted
        /// </summary>
        public SortedSet<int> ShellsAdded;

        /// <summary>
        /// The list of actual shells not plotted
        /// </summary>
        public SortedSet<int> ShellsNotAdded;

        /// <summary>
        /// The list of actual springs plotted
        /// </summary>
        public SortedSet<int> SpringsAdded;

        /// <summary>
        /// The list of actual springs not plotted
        /// </summary>
        public SortedSet<int> SpringsNotAdded;

        /// <summary>
        /// The list of actual trusses plotted
        /// </summary>
        public SortedSet<int> TrussesAdded;

        /// <summary>
        /// The list of actual trusses not plotted
        /// </summary>
        public SortedSet<int> TrussesNotAdded;

        /// <summary>
        /// The list of actual solids plotted
        /// </summary>
        public SortedSet<int> SolidsAdded;

        /// <summary>
        /// The list of actual solids not plotted
        /// </summary>
        public SortedSet<int> SolidsNotAdded;

        //Material properties
        public SortedSet<string> BeamGeoPropAdded;
        /// <summary>
        /// typeOfElem_SelectionChanged reads these sets, along with NodesAdded and the element
        /// sets, and they are null until assigned; a foreach over a null set throws
        /// NullReferenceException. SortedSet keeps the listed items in ascending order.
        /// </summary>
        public SortedSet<string> BeamGeoPropNotAdded;
        public SortedSet<string> TrussGeoPropAdded;
        public SortedSet<string> TrussGeoPropNotAdded;
        public SortedSet<string> ShellGeoPropAdded;
        public SortedSet<string> ShellGeoPropNotAdded;
        /// <summary>
        /// These also fill the Solid Geometric Properties selection, which shares them.
        /// </summary>
        public SortedSet<string> MaterialsAdded;
        public SortedSet<string> MaterialsNotAdded;

        //Information about what will be read from the result files

        public Scenario TypeScenario;

        /// <summary>
        /// Is this a file with results
        /// </summary>
        private bool modelWithResults = false;

        /// <summary>
        /// Do we have displacements
        /// </summary>
        public bool HasDisplacements;

        /// <summary>
        /// Do we have temperatures change in the model
        /// </summary>
        public bool HasTVoids;
        /// <summary>
        /// Do we have element temperatures (coming from solver thermal)
        /// </summary>
        public bool HasElemTemp;

        /// <summary>
        /// Do we have fire information (from T....id file)
        /// </summary>
        public bool HasHasemi;

        /// <summary>
        /// Do we have fire information (from F....id file)
        /// </summary>
        public bool HasLocafi;

        /// <summary>
        /// Do we have "SAME" information
        /// </summary>
        public bool HasSAME;

        //Load Vectors

        /// <summary>
        /// Do we have visible date vectors (File _DEF)
        /// </summary>
        public bool HasDefVectors;

        /// <summary>
        /// Displacements structure
        /// </summary>
        public List<StepDisp> StepsDisp;

        /// <summary>
        /// Thermal (Thermal I file) structure
        /// </summary>
        public List<StepTempOld> StepsTempOld; //M file OLD I-Deas
        /// <summary>
        /// Thermal (R file) structure
        /// </summary>
        public List<StepTemp> StepsTemp;

        /// <summary>
        /// Fire structures (LOCAFI)
        /// </summary>
        public List<List<StepLFire>> StepsLFireLOCAFI;

        /// <summary>
        /// Fire structures (HASEMI)
        /// </summary>
        public List<List<StepLFire>> StepsLFireHASEMI;


        public List<SectionTemps> SecsTemp;

        public List<StepValuesInFibers> StepsValuesInFibers;

        /// <summary>
        /// Warping structures: the list of the warpings (Omega Values)
        /// </summary>
        public List<double> Warpings;



        //Pour linit et disp ou vitesse et acceleration
        /// <summary>
        /// Draw Initial 
        /// </summary>
        public bool DrawInit;

        /// <summary>
        /// Draw Displaced
        /// </summary>
        public bool DrawDisp;

        /// <summary>
        /// Draw Speed Vectors
        /// </summary>
        public bool DrawSpeedV;

        /// <summary>
        /// Draw Acceleration Vectors
        /// </summary>
        public bool DrawAccV;

        //Main Results
        public int beamPlotted;
        public int gaussPointPlotted;
        public int sectionType;

        public List<int> listOfBeamElems;

        public TypeOfStress TypeStress;
        /// <summary>
        /// Set to TypeOfNGSSD.None whenever an NGSSD item is unchecked. A checked item sets it only
        /// after the other paintables have been unchecked.
        /// </summary>
        public TypeOfNGSSD TypeNGSSD;

        //Control 3rd Nodes


        public List<int> ListOfThirdNodes;

        //Introduction des valeurs Nodales pour le AddNode
        //Introduction of Nodal values for AddNode
        public bool LabelsSelectionMode = false;


        //Attention, si on a par exemple 4 noeuds overlappés alors qu'il n'y a que la valeur de FX a afficher
        //la deuxième annotation viendra ecraser la précedente

        public Dictionary<int, bool> LabelsActivatedInBeams = new Dictionary<int, bool>();
        /// <summary>
        /// Like LabelsActivatedInBeams, these map a 0-based index to whether its value label is
        /// shown. They are created empty at construction. The Add All handlers fill keys 0 to count
        /// - 1, and Remove All only sets values to false, so no key is removed there.
        /// </summary>
        public Dictionary<int, bool> LabelsActivatedInTrusses = new Dictionary<int, bool>();
        public Dictionary<int, bool> LabelsActivatedInShells = new Dictionary<int, bool>();
        public Dictionary<int, bool> LabelsActivatedInSprings = new Dictionary<int, bool>();
        public Dictionary<int, bool> LabelsActivatedInNodes = new Dictionary<int, bool>();

        public bool LabelDispActivX = false;
        public bool LabelDispActivY = false;
        public bool LabelDispActivZ = false;

        //Spy Only

        public bool CheckingDispSpy = false;

        //Find Errors only
        public bool WasElemHit = false;

        //Common Controls

        /// <summary>
        /// The magic Stackpanel where everything shows up on the layout
        /// </summary>
        public StackPanel Sp;

        /// <summary>
        /// The magic Stackpanel in the second tab with all results
        /// </summary>
        public StackPanel SpRes;

        /// <summary>
        /// The alldata Tab
        /// </summary>
        public DataGrid GridNodes;

        /// <summary>
        /// The alldata tab
        /// </summary>
        public DataGrid GridElems;

        /// <summary>
        /// The alldata tab
        /// </summary>
        public DataGrid GridMnv_2D;

        /// <summary>
        /// The alldata tab
        /// </summary>
        public DataGrid GridMnv_3D;

        /// <summary>
        /// The alldata tab
        /// </summary>
        public DataGrid GridMxShell;

        /// <summary>
        /// The alldata tab
        /// </summary>
        public DataGrid GridNxShell;

        /// <summary>
        /// The alldata tab
        /// </summary>
        public DataGrid GridFiberStresses;

        /// <summary>
        /// Influences the displayed results
        /// </summary>
        private StackPanel _spTemp;

        /// <summary>
        /// Influences the displayed results
        /// </summary>
        private StackPanel _spWarp;

        /// <summary>
        /// Influences the displayed results
        /// </summary>
        private StackPanel _spDisp;

        /// <summary>
        /// Influences the displayed results
        /// </summary>
        private StackPanel _spForcesInBeams;

        /// <summary>
        /// Influences the displayed results
        /// </summary>
        private StackPanel _spStressesInShells;

        /// <summary>
        /// Influences the displayed results
        /// </summary>
        private StackPanel _spNGSSDInShells;

        /// <summary>
        /// Influences the displayed results
        /// </summary>
        private StackPanel _spFiberStresses;
        private StackPanel _spFiberStrains;
        private StackPanel _spFiberModulus;


        /// <summary>
        /// In alldata only
        /// </summary>
        private StackPanel _panAxialStiffness; //N.m-1
        /// <summary>
        /// In alldata only
        /// </summary>
        private StackPanel _panAxialForce; //N
        /// <summary>
        /// In alldata only
        /// </summary>
        private StackPanel _panBendingMom; //N.m
        /// <summary>
        /// In alldata only
        /// </summary>
        private StackPanel _panBendingStiffness; //N.m2 
        /// <summary>
        /// In alldata only
        /// </summary>
        private StackPanel _panShearForce; //N
        /// <summary>
        /// In alldata only
        /// </summary>
        private StackPanel _panMembraneForce; //N.m-1
        /// <summary>
        /// In alldata only
        /// </summary>
        private StackPanel _panBendingForce; //N.m.m-1 <=> N

        //Influent aussi sur les résultats

        /// <summary>
        /// The stackpanel that groups the values of displacements in the 4th flap
        /// AND IN THE DISPLAYED RESULTS STACKPANEL !!!!!!!!!!!!
        /// </summary>
        private StackPanel _spDispValues;

        /// <summary>
        /// The stackpanel that groups the values of displacements in the 4th flap
        /// AND IN THE DISPLAYED RESULTS STACKPANEL !!!!!!!!!!!!
        /// </summary>
        private StackPanel _spReactionsValues;

        /// <summary>
        /// The stackpanel that groups the values of displacements in the 4th flap
        /// AND IN THE DISPLAYED RESULTS STACKPANEL !!!!!!!!!!!!
        /// </summary>
        private StackPanel _spSpringsForceValues;


        /// <summary>
        /// The stackpanel that groups the values of displacements in the 4th flap
        /// AND IN THE DISPLAYED RESULTS STACKPANEL !!!!!!!!!!!!
        /// </summary>
        private StackPanel _spSpringsPressureValues;

        /// <summary>
        /// The stackpanel that groups the values of ponctual loads in the 4th flap
        /// AND IN THE DISPLAYED RESULTS STACKPANEL !!!!!!!!!!!!
        /// </summary>
        private StackPanel _spPonctLoadsValues;
        private StackPanel _spDistLoadsValues;
        private StackPanel _spTrapLocalLoadsValues;
        private StackPanel _spHyLoadsValues;
        private StackPanel _spTrapGlobalLoadsValues;
        private StackPanel _spSurfLoadsValues;

        //Legend

        private readonly TextBlock _legendNodesPlot = new TextBlock();//Pour l'affichage

        /// <summary>
        /// Each legend TextBlock is created once and reused. A TextBlock can have only one parent,
        /// so it must be removed from a panel before it is added to another.
        /// </summary>
        private readonly TextBlock _legendBeamsPlot = new TextBlock();
        private readonly TextBlock _legendShellsPlot = new TextBlock();
        private readonly TextBlock _legendSpringsPlot = new TextBlock(); //? 3D
        private readonly TextBlock _legendTrussesPlot = new TextBlock();
        private readonly TextBlock _legendSolidPlot = new TextBlock();
        private readonly TextBlock _legendFrontiersPlot = new TextBlock();
        private readonly TextBlock _legendVoidsPlot = new TextBlock();
        private readonly TextBlock _legendRelaxPlot = new TextBlock(); //? 3D


        private readonly TextBlock _legendContourPlot = new TextBlock();
        private readonly TextBlock _legendMesh = new TextBlock();
        private readonly TextBlock _legendSupportPlot = new TextBlock(); //? 3D

        private readonly TextBlock _legendReactionsPlot = new TextBlock(); //? 3D

        private readonly TextBlock _legendLoadsPlot = new TextBlock(); //? 3D
        private readonly TextBlock _legendDistributedLoadsPlot = new TextBlock(); //? 3D
        private readonly TextBlock _legendTrapGlobalLoadsPlot = new TextBlock(); //? 3D
        private readonly TextBlock _legendTrapLocalLoadsPlot = new TextBlock(); //? 3D
        private readonly TextBlock _legendHyLoadsPlot = new TextBlock(); //? 3D


        private readonly TextBlock _legendTemperaturePlot = new TextBlock(); //? 3D
        private readonly TextBlock _legendTemperatureMinPlot = new TextBlock();
        private readonly TextBlock _legendTemperatureMaxPlot = new TextBlock();
        private readonly TextBlock _legendTemperatureMeanPlot = new TextBlock();

        private readonly TextBlock _legendDisplacementPlot = new TextBlock(); //? 3D

        private readonly TextBlock _legendDispValuesPlot = new TextBlock();

        private readonly TextBlock _legendWarpingPlot = new TextBlock(); //? 3D
        //Stresses
        private readonly TextBlock _legendNGSA = new TextBlock();
        /// <summary>
        /// The legend used by the rebar SE tension and compression handlers.
        /// </summary>
        private readonly TextBlock _legendNGSE = new TextBlock();
        private readonly TextBlock _legendNGDA = new TextBlock();

        private readonly TextBlock _legendAxialStiffness = new TextBlock();
        private readonly TextBlock _legendBendingStiffness = new TextBlock();
        private readonly TextBlock _legendBendingStiffnessY = new TextBlock();
        private readonly TextBlock _legendBendingStiffnessZ = new TextBlock();

        private readonly TextBlock _legendAxialForceNx = new TextBlock();
        private readonly TextBlock _legendShearForceVz = new TextBlock();
        private readonly TextBlock _legendBendingMomentMz = new TextBlock();
        private readonly TextBlock _legendShearForceVy = new TextBlock();
        private readonly TextBlock _legendBendingMomentMy = new TextBlock();
        private readonly TextBlock _legendBendingMomentMw = new TextBlock();

        private readonly TextBlock _legendTrussAxialForceNx = new TextBlock();

        private readonly TextBlock _legendSpringAxialForceNx = new TextBlock();
        private readonly TextBlock _legendSpringPressureNx = new TextBlock();

        private readonly TextBlock _legendMembraneForceNx = new TextBlock();
        private readonly TextBlock _legendMembraneForceNy = new TextBlock();
        private readonly TextBlock _legendMembraneForceNxy = new TextBlock();
        private readonly TextBlock _legendMembraneForceN1 = new TextBlock();
        private readonly TextBlock _legendMembraneForceN2 = new TextBlock();
        private readonly TextBlock _legendMembraneForceN1N2 = new TextBlock();

        private readonly TextBlock _legendBendingForceMx = new TextBlock();
        private readonly TextBlock _legendBendingForceMy = new TextBlock();
        private readonly TextBlock _legendBendingForceMxy = new TextBlock();
        private readonly TextBlock _legendBendingForceM1 = new TextBlock();
        private readonly TextBlock _legendBendingForceM2 = new TextBlock();
        private readonly TextBlock _legendBendingForceM1M2 = new TextBlock();

        private readonly TextBlock _legendLocalAxesPlot = new TextBlock(); //? 3D

        private readonly TextBlock _legendStructInitConf = new TextBlock(); //? 3D
        private readonly TextBlock _legendStructDispConf = new TextBlock(); //? 3D 

        /// <summary>
        /// After switchDisp_Click, exactly one of this and _legendResultstDispPlot sits in
        /// LegendModelItemsPlotted, chosen by NodesSwitched.
        /// </summary>
        private readonly TextBlock _legendResultsNotDispPlot = new TextBlock(); //? 3D

        private readonly TextBlock _legendResultstDispPlot = new TextBlock();

        private readonly TextBlock _legendFiberStressesPlot = new TextBlock();
        private readonly TextBlock _legendFiberStrainsPlot = new TextBlock();
        private readonly TextBlock _legendFiberModulusPlot = new TextBlock();

        private readonly TextBlock _legendFiberBeamGaussPlot = new TextBlock();


        /// <summary>
        /// Set to true when an NGSSD item is checked; the Unchecked handlers leave it as it is.
        /// </summary>
        public bool PlottingPaintableResults; 

        

        //For Options

        public genericResultsOptions ThermOptions;
        public genericResultsOptions WarpingOptions;
        public fiberOptions FiberStressesOptions;
        public fiberOptions FiberStrainsOptions;
        public fiberOptions FiberModulusOptions;
        public dispOptions DispOptions;
        public stressOptions StressOptions;
        public forcesOptions ForcesOptions;

        //For NGSSDOptions

        public ngssdOptions NGSSDOptions;

        //For SectionContourCompute


        /// <summary>
        /// The structure for the section number to be computed where we want the section contour and temperatures
        /// </summary>
        public NumberSections NumberSections;

        public List<bool> NodesVisible = new List<bool>();

        /// <summary>
        /// The first (and third when calculating the 3rd node without nodeline) points for viewport 0
        /// </summary>
        private List<Point3D> _tempNodes;


        private string _curDistrFunction;
        private string _curFunction;
        private string _currTrapLocalFunction;
        private string _currTrapGlobalFunction;

        private ContextMenu contextMenuLoads;

        /// <summary>
        /// BackgroundWorker runs DoWork on a thread-pool thread, where this window's WPF objects
        /// cannot be used. ProgressChanged and RunWorkerCompleted are raised back on the UI thread
        /// when it started the worker.
        /// </summary>
        private BackgroundWorker animationWorker;
        private WaitManager animationWaitManager;

        //Pour garder en memoire le temps actuel entre 2 affichages
        private int lastSelectedTimeStep;

        //Backups
        public List<System.Windows.Media.Media3D.Point3D> NodesBackup;
        public Beam[] BeamsBackup;
        public Shell[] ShellsBackup;
        public Spring[] SpringsBackup;
        public Truss[] TrussesBackup;
        public Solid[] SolidsBackup;

        //Named controls of the layout
        internal Grid MainGrid;
        internal Menu MyMenu;
        internal MenuItem FileMenuItem;
        internal MenuItem OpenMenuItem;
        internal MenuItem OpenFileWithoutResultsMenuItem;
        internal MenuItem SaveMenuItem;
        internal MenuItem BuildAnimationMenuItem;
        internal MenuItem PageSetupMenuItem;
        internal MenuItem PrintPreviewMenuItem;
        internal MenuItem PrintMenuItem;
        internal MenuItem File0;
        internal MenuItem File1;
        internal MenuItem File2;
        internal MenuItem File3;
        internal MenuItem File4;
        internal MenuItem File5;
        internal MenuItem File6;
        internal MenuItem File7;
        internal MenuItem File8;
        internal MenuItem File9;
        internal MenuItem ExitMenuItem;
        internal MenuItem EditMenuItem;
        internal MenuItem ClearMenuItem;
        internal MenuItem CopyMenuItem;
        internal MenuItem DisplayMenuItem;
        internal MenuItem ZoomPreviousMenuItem;
        internal MenuItem ZoomExtentsMenuItem;
        internal MenuItem SpyMenuItem;
        internal MenuItem PlotMenuItem;
        internal MenuItem NodesMenuItem;
        internal MenuItem SolidsMenuItem;
        internal MenuItem ElementsMenuItem;
        internal MenuItem ElementsMenuAll;
        internal Separator SepElemMenu;
        internal MenuItem ElementsMenuBeams;
        internal MenuItem ElementsMenuTrusses;
        internal MenuItem ElementsMenuShells;
        internal MenuItem ElementsMenuSprings;
        internal MenuItem ElementsMenuSolids;
        internal MenuItem SameMenuItem;
        internal MenuItem LFiresMenuItem;
        internal MenuItem LocalAxesMenuItem;
        internal MenuItem FrontiersMenuItem;
        internal MenuItem ContourMenuItem;
        internal MenuItem VoidsMenuItem;
        internal MenuItem MeshMenuItem;
        internal MenuItem ImposedDofMenuItem;
        internal MenuItem RelaxatoinsMenuItem;
        internal MenuItem LoadsMainMenu;
        internal MenuItem ReactionsMainMenu;
        internal MenuItem ReactionsXyzMainMenu;
        internal MenuItem ReactionsXMainMenu;
        internal MenuItem ReactionsYMainMenu;
        internal MenuItem ReactionsZMainMenu;
        internal MenuItem ReactionsNetMainMenu;
        internal MenuItem ResultsMenuItem;
        internal MenuItem ChartsMainMenu;
        internal MenuItem TemperatureMainMenu;
        internal MenuItem TemperaturesBSMainMenu;
        internal MenuItem MinTemperaturesBSMainMenu;
        internal MenuItem MaxTemperaturesBSMainMenu;
        internal MenuItem MeanTemperaturesBSMainMenu;
        internal MenuItem DisplacementsMainMenu;
        internal MenuItem WarpingMainMenu;
        internal MenuItem FiberStressesMainMenu;
        internal MenuItem FiberStrainsMainMenu;
        internal MenuItem FiberModulusMainMenu;
        internal MenuItem StressMainMenu;
        internal MenuItem AxialForceNxButtonMainMenu;
        internal MenuItem AxialStiffnessButtonMainMenu;
        internal MenuItem BendingStiffnessButtonMainMenu;
        internal MenuItem BendingStiffnessYButtonMainMenu;
        internal MenuItem BendingStiffnessZButtonMainMenu;
        internal MenuItem ShearForceVzButtonMainMenu;
        internal MenuItem BendingMomentMzButtonMainMenu;
        internal MenuItem ShearForceVyButtonMainMenu;
        internal MenuItem BendingMomentMyButtonMainMenu;
        internal MenuItem BendingMomentMwButtonMainMenu;
        internal MenuItem TrussAxialForceNxButtonMainMenu;
        internal MenuItem SpringAxialForceNxButtonMainMenu;
        internal MenuItem SpringPressureNxButtonMainMenu;
        internal MenuItem MembraneForceNxButtonMainMenu;
        internal MenuItem MembraneForceNyButtonMainMenu;
        internal MenuItem MembraneForceNxyButtonMainMenu;
        internal MenuItem MembraneForceN1ButtonMainMenu;
        internal MenuItem MembraneForceN2ButtonMainMenu;
        internal MenuItem MembraneForceN1N2ButtonMainMenu;
        internal MenuItem BendingForceMxButtonMainMenu;
        internal MenuItem BendingForceMyButtonMainMenu;
        internal MenuItem BendingForceMxyButtonMainMenu;
        internal MenuItem BendingForceM1ButtonMainMenu;
        internal MenuItem BendingForceM2ButtonMainMenu;
        internal MenuItem BendingForceM1M2ButtonMainMenu;
        internal MenuItem NGStressMainMenu;
        internal MenuItem NGSSDEpsXMeanButtonMainMenu;
        internal MenuItem NGSSDEpsXMaxButtonMainMenu;
        internal MenuItem NGSSDEpsXMinButtonMainMenu;
        internal MenuItem NGSSDEpsYMeanButtonMainMenu;
        internal MenuItem NGSSDEpsYMaxButtonMainMenu;
        internal MenuItem NGSSDEpsYMinButtonMainMenu;
        internal MenuItem NGSSDEpsXYMeanButtonMainMenu;
        internal MenuItem NGSSDEpsXYMaxButtonMainMenu;
        internal MenuItem NGSSDEpsXYMinButtonMainMenu;
        internal MenuItem NGSSDSigmaXMeanButtonMainMenu;
        internal MenuItem NGSSDSigmaXMaxButtonMainMenu;
        internal MenuItem NGSSDSigmaXMinButtonMainMenu;
        internal MenuItem NGSSDSigmaYMeanButtonMainMenu;
        internal MenuItem NGSSDSigmaYMaxButtonMainMenu;
        internal MenuItem NGSSDSigmaYMinButtonMainMenu;
        internal MenuItem NGSSDSigmaXYMeanButtonMainMenu;
        internal MenuItem NGSSDSigmaXYMaxButtonMainMenu;
        internal MenuItem NGSSDSigmaXYMinButtonMainMenu;
        internal MenuItem NGSSDTractDMeanButtonMainMenu;
        internal MenuItem NGSSDTractDMaxButtonMainMenu;
        internal MenuItem NGSSDCompDMeanButtonMainMenu;
        internal MenuItem NGSSDCompDMaxButtonMainMenu;
        internal MenuItem NGSSDAPSMeanButtonMainMenu;
        internal MenuItem NGSSDAPSMaxButtonMainMenu;
        internal MenuItem NGSSDRebarsSAMeanButtonMainMenu;
        internal MenuItem NGSSDRebarsSAMaxButtonMainMenu;
        internal MenuItem NGSSDRebarsSAMinButtonMainMenu;
        internal MenuItem NGSSDRebarsSEMeanButtonMainMenu;
        internal MenuItem NGSSDRebarsSEMaxButtonMainMenu;
        internal MenuItem NGSSDRebarsSEMinButtonMainMenu;
        internal MenuItem OptionsMenuItem;
        internal MenuItem WindowMenuItem;
        internal MenuItem HelpMenuItem;
        internal MenuItem AboutMenuItem;
        internal ToolBarTray Toolbar;
        internal ToolBar ToolBarCommonTools;
        internal Button FileOpen;
        internal Button FileOpenNoResults;
        internal Button SaveMenuButton;
        internal System.Windows.Controls.Image Save;
        internal Button PreviewMenuButton;
        internal System.Windows.Controls.Image Preview;
        internal Button PrintMenuButton;
        internal System.Windows.Controls.Image Print;
        internal Button BuildAnimation;
        internal Button Clear;
        internal ToolBar ToolBarResults;
        internal StackPanel Section;
        internal ComboBox SectionsSelection;
        internal StackPanel TimeSteps;
        internal TextBlock TimesText;
        internal ComboBox Times;
        internal ToggleButton TemperatureButton;
        internal ToggleButton TVoidButton;
        internal ToggleButton DisplacementButton;
        internal WrapPanel SectionContourPanel;
        internal Button SectionContourButton;
        internal Button SectionsButtonMenu;
        internal MenuItem SectionsButtonMenuAll;
        internal Separator SepSectionsButtonMenu;
        internal MenuItem SectionsButtonMenuBeams;
        internal MenuItem SectionsButtonMenuShells;
        internal ToggleButton WarpingButton;
        internal ToggleButton FiberStressesButton;
        internal ToggleButton FiberStrainsButton;
        internal ToggleButton FiberModulusButton;
        internal WrapPanel TemperaturesBS;
        internal Button TemperaturesBSMainButton;
        internal Button TemperaturesBSButton;
        internal MenuItem MinTemperaturesBSButtonMenu;
        internal MenuItem MaxTemperaturesBSButtonMenu;
        internal MenuItem MeanTemperaturesBSButtonMenu;
        internal WrapPanel Stresses;
        internal Button StressesMainButton;
        internal Button StressButton;
        internal MenuItem AxialStiffnessButtonMenu;
        internal MenuItem BendingStiffnessButtonMenu;
        internal MenuItem BendingStiffnessYButtonMenu;
        internal MenuItem BendingStiffnessZButtonMenu;
        internal MenuItem AxialForceNxButtonMenu;
        internal MenuItem ShearForceVzButtonMenu;
        internal MenuItem BendingMomentMzButtonMenu;
        internal MenuItem ShearForceVyButtonMenu;
        internal MenuItem BendingMomentMyButtonMenu;
        internal MenuItem BendingMomentMwButtonMenu;
        internal MenuItem TrussAxialForceNxButtonMenu;
        internal MenuItem SpringAxialForceNxButtonMenu;
        internal MenuItem SpringPressureNxButtonMenu;
        internal MenuItem MembraneForceNxButtonMenu;
        internal MenuItem MembraneForceNyButtonMenu;
        internal MenuItem MembraneForceNxyButtonMenu;
        internal MenuItem MembraneForceN1ButtonMenu;
        internal MenuItem MembraneForceN2ButtonMenu;
        internal MenuItem MembraneForceN1N2ButtonMenu;
        internal MenuItem BendingForceMxButtonMenu;
        internal MenuItem BendingForceMyButtonMenu;
        internal MenuItem BendingForceMxyButtonMenu;
        internal MenuItem BendingForceM1ButtonMenu;
        internal MenuItem BendingForceM2ButtonMenu;
        internal MenuItem BendingForceM1M2ButtonMenu;
        internal WrapPanel NGStresses;
        internal Button NGStressesMainButton;
        internal Button NGStressButton;
        internal MenuItem NGSSDEpsXMeanButtonMenu;
        internal MenuItem NGSSDEpsXMaxButtonMenu;
        internal MenuItem NGSSDEpsXMinButtonMenu;
        internal MenuItem NGSSDEpsYMeanButtonMenu;
        internal MenuItem NGSSDEpsYMaxButtonMenu;
        internal MenuItem NGSSDEpsYMinButtonMenu;
        internal MenuItem NGSSDEpsXYMeanButtonMenu;
        internal MenuItem NGSSDEpsXYMaxButtonMenu;
        internal MenuItem NGSSDEpsXYMinButtonMenu;
        internal MenuItem NGSSDSigmaXMeanButtonMenu;
        internal MenuItem NGSSDSigmaXMaxButtonMenu;
        internal MenuItem NGSSDSigmaXMinButtonMenu;
        internal MenuItem NGSSDSigmaYMeanButtonMenu;
        internal MenuItem NGSSDSigmaYMaxButtonMenu;
        internal MenuItem NGSSDSigmaYMinButtonMenu;
        internal MenuItem NGSSDSigmaXYMeanButtonMenu;
        internal MenuItem NGSSDSigmaXYMaxButtonMenu;
        internal MenuItem NGSSDSigmaXYMinButtonMenu;
        internal MenuItem NGSSDTractDMeanButtonMenu;
        internal MenuItem NGSSDTractDMaxButtonMenu;
        internal MenuItem NGSSDCompDMeanButtonMenu;
        internal MenuItem NGSSDCompDMaxButtonMenu;
        internal MenuItem NGSSDAPSMeanButtonMenu;
        internal MenuItem NGSSDAPSMaxButtonMenu;
        internal MenuItem NGSSDRebarsSAMeanButtonMenu;
        internal MenuItem NGSSDRebarsSAMaxButtonMenu;
        internal MenuItem NGSSDRebarsSAMinButtonMenu;
        internal MenuItem NGSSDRebarsSEMeanButtonMenu;
        /// <summary>
        /// The Checked and Unchecked handlers read IsChecked from these items and pass it to
        /// UpdateShellNGSSD.
        /// </summary>
        internal MenuItem NGSSDRebarsSEMaxButtonMenu;
        internal MenuItem NGSSDRebarsSEMinButtonMenu;
        internal ToggleButton SwitchDisp;
        internal ToggleButton HyLoadsButton;
        internal Button ChartsButton;
        internal ToolBar ToolBarLabels;
        internal WrapPanel LabelsPanel;
        /// <summary>
        /// Its IsChecked sets LabelsSelectionMode; a null value leaves it unchanged.
        /// </summary>
        internal ToggleButton AddValues;
        internal Button AddAllNodes;
        internal Button AllElems;
        internal Button RemoveAllValues;
        internal StackPanel LabelsDisp;
        internal CheckBox chDispX;
        internal CheckBox chDispY;
        internal CheckBox chDispZ;
        internal ToolBar ToolBarModel;
        internal ToggleButton NodesButton;
        internal ToggleButton SolidsButton;
        internal WrapPanel ElementsPanel;
        internal Button ElementsButton;
        internal Button ElementsButtonMenu;
        internal MenuItem ElementsButtonMenuAll;
        internal Separator SepButtonMenu;
        internal MenuItem ElementsButtonMenuBeams;
        internal MenuItem ElementsButtonMenuTrusses;
        internal MenuItem ElementsButtonMenuShells;
        internal MenuItem ElementsButtonMenuSolids;
        internal MenuItem ElementsButtonMenuSprings;
        internal ToggleButton SameButton;
        internal ToggleButton LFiresButton;
        internal ToggleButton AxesButton;
        internal ToggleButton FrontiersButton;
        internal ToggleButton ContourButton;
        internal ToggleButton VoidsButton;
        internal ToggleButton MeshButton;
        internal ToggleButton SupportsButton;
        internal ToggleButton RelaxButton;
        internal WrapPanel LoadsPanel;
        internal Button LoadsMainButton;
        internal Button LoadsButton;
        internal MenuItem LoadsXyzMenu;
        internal MenuItem LoadsXMenu;
        internal MenuItem LoadsYMenu;
        internal MenuItem LoadsZMenu;
        internal MenuItem LoadsNetMenu;
        internal MenuItem LoadsMXyzMenu;
        internal MenuItem LoadsMXMenu;
        internal MenuItem LoadsMYMenu;
        internal MenuItem LoadsMZMenu;
        internal MenuItem DistributedLoadsMenu;
        internal MenuItem TrapLocalLoadsMenu;
        internal MenuItem TrapGlobalLoadsMenu;
        internal WrapPanel ReactionsPanel;
        internal Button ReactionsMainButton;
        internal Button ReactionsButton;
        internal MenuItem ReactionsXyzMenu;
        internal MenuItem ReactionsXMenu;
        internal MenuItem ReactionsYMenu;
        internal MenuItem ReactionsZMenu;
        internal MenuItem ReactionsNetMenu;
        internal ToolBar ToolBarConfiguration;
        internal WrapPanel Configurations;
        internal Button SwitchConf;
        internal ToggleButton BtInitialConf;
        internal ToggleButton BtDispConf;
        internal DoubleUpDown UadScale;
        internal Button ApplyScale;
        internal TextBlock RbDiagColText;
        internal RadioButton RbDiagsNMV;
        internal RadioButton RbColsNMV;
        internal ToolBar ToolBarVectors;
        internal WrapPanel Vectors;
        internal DoubleUpDown VectorScale;
        internal Button ApplyScaleVectors;
        internal ToggleButton BtAccV;
        internal ToggleButton BtSpeedV;
        internal Grid DiCont;
        internal Grid ViewableZone;
        internal ColumnDefinition Ccol1;
        internal ColumnDefinition Ccol2;
        internal ColumnDefinition Ccol3;
        internal ColumnDefinition Cccol1;
        internal ColumnDefinition Cccol2;
        internal RowDefinition Ccrow1;
        internal RowDefinition Ccrow2;
        internal ScrollBar ScrollBarVer;
        internal ScrollBar ScrollBarHor;
        internal Border DiamondBorder;
        /// <summary>
        /// A 2x2 grid. nbView_Changed shows or hides cells by setting row and column star sizes to
        /// 1 or 0, and casts its children to myVp.
        /// </summary>
        internal Grid DiamondViewport0;
        internal MenuItem ElementsContext;
        internal MenuItem ElementsContextAll;
        internal Separator SepElementsContext;
        internal MenuItem ElementsContextBeams;
        internal MenuItem ElementsContextTrusses;
        internal MenuItem ElementsContextShells;
        internal MenuItem ElementsContextSoils;
        internal MenuItem ElementsContextSolids;
        internal MenuItem SolidsContext;
        internal MenuItem LocalAxesContext;
        internal MenuItem FrontiersContext;
        internal MenuItem ContourContext;
        internal MenuItem VoidsContext;
        internal MenuItem MeshContext;
        internal MenuItem SupportsContext;
        internal MenuItem RelaxContext;
        internal MenuItem LoadsContext;
        internal MenuItem ReactionsContext;
        internal MenuItem ReactionsXyzContext;
        internal MenuItem ReactionsXContext;
        internal MenuItem ReactionsYContext;
        internal MenuItem ReactionsZContext;
        internal MenuItem ReactionsNetContext;
        internal MenuItem TemperatureContext;
        internal MenuItem TemperaturesBSContext;
        internal MenuItem MinTemperaturesBSButtonContext;
        internal MenuItem MaxTemperaturesBSButtonContext;
        internal MenuItem MeanTemperaturesBSButtonContext;
        internal MenuItem DisplacementsContext;
        internal MenuItem SectionsContext;
        internal MenuItem SectionsContextAll;
        internal Separator SepSectionsContext;
        internal MenuItem SectionsContextBeams;
        internal MenuItem SectionsContextShells;
        internal MenuItem WarpingContext;
        internal MenuItem FiberStressesContext;
        internal MenuItem FiberStrainsContext;
        internal MenuItem FiberModulusContext;
        internal MenuItem StressContext;
        internal MenuItem AxialStiffnessButtonContext;
        internal MenuItem BendingStiffnessButtonContext;
        internal MenuItem BendingStiffnessYButtonContext;
        internal MenuItem BendingStiffnessZButtonContext;
        internal MenuItem AxialForceNxButtonContext;
        internal MenuItem ShearForceVzButtonContext;
        internal MenuItem BendingMomentMzButtonContext;
        internal MenuItem ShearForceVyButtonContext;
        internal MenuItem BendingMomentMyButtonContext;
        internal MenuItem BendingMomentMwButtonContext;
        internal MenuItem TrussAxialForceNxButtonContext;
        internal MenuItem SpringAxialForceNxButtonContext;
        internal MenuItem SpringPressureNxButtonContext;
        internal MenuItem MembraneForceNxButtonContext;
        internal MenuItem MembraneForceNyButtonContext;
        internal MenuItem MembraneForceNxyButtonContext;
        internal MenuItem MembraneForceN1ButtonContext;
        internal MenuItem MembraneForceN2ButtonContext;
        internal MenuItem MembraneForceN1N2ButtonContext;
        internal MenuItem BendingForceMxButtonContext;
        internal MenuItem BendingForceMyButtonContext;
        internal MenuItem BendingForceMxyButtonContext;
        internal MenuItem BendingForceM1ButtonContext;
        internal MenuItem BendingForceM2ButtonContext;
        internal MenuItem BendingForceM1M2ButtonContext;
        internal MenuItem NGStressContext;
        internal MenuItem NGSSDEpsXMeanButtonContext;
        internal MenuItem NGSSDEpsXMaxButtonContext;
        internal MenuItem NGSSDEpsXMinButtonContext;
        internal MenuItem NGSSDEpsYMeanButtonContext;
        internal MenuItem NGSSDEpsYMaxButtonContext;
        internal MenuItem NGSSDEpsYMinButtonContext;
        internal MenuItem NGSSDEpsXYMeanButtonContext;
        internal MenuItem NGSSDEpsXYMaxButtonContext;
        internal MenuItem NGSSDEpsXYMinButtonContext;
        internal MenuItem NGSSDSigmaXMeanButtonContext;
        internal MenuItem NGSSDSigmaXMaxButtonContext;
        internal MenuItem NGSSDSigmaXMinButtonContext;
        internal MenuItem NGSSDSigmaYMeanButtonContext;
        internal MenuItem NGSSDSigmaYMaxButtonContext;
        internal MenuItem NGSSDSigmaYMinButtonContext;
        internal MenuItem NGSSDSigmaXYMeanButtonContext;
        internal MenuItem NGSSDSigmaXYMaxButtonContext;
        internal MenuItem NGSSDSigmaXYMinButtonContext;
        internal MenuItem NGSSDTractDMeanButtonContext;
        internal MenuItem NGSSDTractDMaxButtonContext;
        internal MenuItem NGSSDCompDMeanButtonContext;
        internal MenuItem NGSSDCompDMaxButtonContext;
        internal MenuItem NGSSDAPSMeanButtonContext;
        internal MenuItem NGSSDAPSMaxButtonContext;
        internal MenuItem NGSSDRebarsSAMeanButtonContext;
        internal MenuItem NGSSDRebarsSAMaxButtonContext;
        internal MenuItem NGSSDRebarsSAMinButtonContext;
        internal MenuItem NGSSDRebarsSEMeanButtonContext;
        internal MenuItem NGSSDRebarsSEMaxButtonContext;
        internal MenuItem NGSSDRebarsSEMinButtonContext;
        internal MenuItem ChartsContext;
        internal TabControl Toolz;
        internal TabItem TabLegend;
        internal StackPanel Legend;
        internal StackPanel LegendTitle;
        internal StackPanel LengFileInfos;
        internal StackPanel LegendWhatIsPlot;
        internal StackPanel LegendElementsPlotted;
        /// <summary>
        /// Holds whichever of the two results legend lines switchDisp_Click selects.
        /// </summary>
        internal StackPanel LegendModelItemsPlotted;
        internal StackPanel LegendResultsPlotted;
        internal StackPanel LegendModelDetails;
        internal StackPanel LegendTime;
        internal StackPanel LegendBeamGauss;
        internal StackPanel LegendMaterials;
        internal StackPanel LegendFrontiers;
        internal StackPanel LegendRelaxations;
        internal StackPanel LegendCalc;
        internal StackPanel LegendResults;
        internal TabItem TabViewport;
        /// <summary>
        /// Items must be ComboBoxItem objects whose content is the integer 1, 2 or 4, because
        /// nbView_Changed casts and parses them.
        /// </summary>
        internal ComboBox nbViews;
        /// <summary>
        /// Enabled only while a single view is shown.
        /// </summary>
        internal GroupBox LookDirs;
        /// <summary>
        /// An empty X, Y or Z value counts as 0 in applyViewpoint_Click.
        /// </summary>
        internal DoubleUpDown XPos;
        internal DoubleUpDown YPos;
        internal DoubleUpDown ZPos;
        internal Button ApplyViewpoint;
        internal Button FrontButton;
        internal Button IsoButton;
        internal Button SideButton;
        internal Button TopButton;
        internal Button LeftX;
        internal Button RightX;
        internal Button LeftY;
        internal Button RightY;
        internal Button LeftZ;
        internal Button RightZ;
        /// <summary>
        /// Checking it moves the trackball and viewport onto copied transforms; unchecking restores
        /// the shared ones.
        /// </summary>
        internal CheckBox DelayedRedraw;
        internal Button Zoom;
        internal TabItem TabSelection;
        /// <summary>
        /// Its items must be strings, since typeOfElem_SelectionChanged casts SelectedItem with
        /// (string).
        /// </summary>
        internal ComboBox TypeOfElem;
        internal TextBlock StatAdded;
        /// <summary>
        /// For nodes and elements, items are strings made of a word, a space and a number, and the
        /// text search relies on that format. Property and material entries are bare names.
        /// </summary>
        internal ListBox Added;
        /// <summary>
        /// Shown for node and element lists and collapsed for property and material lists.
        /// </summary>
        internal StackPanel SelectAddedByTxt;
        /// <summary>
        /// Read as an integer by elemSelectAddedConfirm_Click and cleared after each search.
        /// </summary>
        internal TextBox ElemSelectAdded;
        internal Button ElemSelectAddedConfirm;
        internal Button RemoveElem;
        internal Button RemoveAllElem;
        internal Button AddAllElem;
        internal Button AddElem;
        internal Button SwitchElems;
        internal TextBlock StatRemoved;
        /// <summary>
        /// Uses the same item format as Added and is searched by elemSelectNotAddedConfirm_Click.
        /// </summary>
        internal ListBox NotAdded;
        internal StackPanel SelectNotAddedByTxt;
        internal TextBox ElemSelectNotAdded;
        internal Button ElemSelectNotAddedConfirm;
        /// <summary>
        /// Hidden together with the text search for property and material lists.
        /// </summary>
        internal GroupBox AdvancedSelection;
        internal RadioButton RbAddElems;
        internal RadioButton RbRemElements;
        internal ComboBox Opx;
        internal DoubleUpDown XVal;
        internal ComboBox Opy;
        internal DoubleUpDown YVal;
        internal ComboBox Opz;
        internal DoubleUpDown ZVal;
        internal Button ApplyAdvSelection;
        internal TabItem TabOptions;
        internal DoubleUpDown ContourError;
        internal GroupBox InvPalette;
        internal RadioButton RbNormCols;
        internal RadioButton RbInvCols;
        internal StackPanel OptionPan;
        internal Button NodeNumberingButton;
        internal Button ElementNumberingButton;
        internal Separator SepProp;
        internal Button PropertiesButton;
    }
}
