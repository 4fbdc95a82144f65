/*
 * Plots result histories from the owning main window against time in an OxyPlot chart, with one
 * line series for each node or element the user moves into the added list. The constructor fills
 * the data-type combo box from the scenario and the result flags of the main window. Choosing a
 * data type shows the sub-selectors it needs (DOF, Gauss point, fiber, shell surface, temperature
 * sections), and the last selector to be set rebuilds the node or element lists.
 * WorkWithThisElement builds each series from the stored steps and registers it in both the chart
 * model and lineByNodes; the remove buttons, the clipboard export and the list restore all depend
 * on that map. The chartsActive flag silences the selection handlers while combo boxes are
 * refilled. Per-type lists remember which entries were added, so a change of data type or selector
 * can add them again.
 */
using Diamond.Common;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using OxyPlot.Wpf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using System.IO;
using SharpAvi.Output;
using SharpAvi;
using SharpAvi.Codecs;
using LineSeries = OxyPlot.Series.LineSeries;

namespace Diamond
{
    public partial class Charts : Window
    {
        /// <summary>
        /// Main window that owns the results; every series and list entry is read from its step
        /// collections, element arrays and result flags.
        /// </summary>
        private MainWindow diamond;
        /// <summary>
        /// Series currently plotted, keyed by zero-based id: node number minus 1 for nodes,
        /// etiquette minus 1 for beams, trusses, springs and shells. Only one element type is
        /// listed at a time, so the keys never mix kinds. Because the map is sorted, it sets the
        /// column order of the clipboard table. Adding a key that already exists throws, and the
        /// added/not-added lists keep that from happening by never offering an entry in both.
        /// </summary>
        private SortedDictionary<int, LineSeries> lineByNodes = new SortedDictionary<int, LineSeries>();
        /// <summary>
        /// Axis captions applied by refreshChart. They are also copied as text into the tracker
        /// format of each new series, so they must be set before the series are built.
        /// </summary>
        private String xAxisTitle;
        private String yAxisTitle;
        /// <summary>
        /// Controller that removes the default left-button action and shows a snapping tracker on
        /// hover; it is assigned only in the constructor.
        /// </summary>
        public PlotController customController { get; private set; }
        /// <summary>
        /// Guard for the SelectionChanged handlers: while it is false they return at once. Code
        /// that clears and refills a combo box sets it false so the intermediate selection changes
        /// don't rebuild the chart. It then sets it true just before choosing index 0, so that
        /// final change alone runs the handler.
        /// </summary>
        private bool chartsActive = false;

        /// <summary>
        /// Kind of entries currently listed, set by the populateWith methods; it decides which
        /// remembered list SortLists writes and addPreviousActiveElems reads.
        /// </summary>
        private enum TypeActive { None, Nodes, Beams, Solids, Shells, Trusses, Springs};
        private TypeActive currentType = TypeActive.None;
        private TypeActive previousType = TypeActive.None;

        private List<String> elemsPreviouslyAdded = new List<String>();
        /// <summary>
        /// Remembered added entries for each element type, stored as display strings such as "Beam
        /// 12". SortLists replaces the list for the current type after every change.
        /// addPreviousActiveElems reads it to add the same entries again after a data type, DOF,
        /// Gauss point, fiber, surface or section change has repopulated the lists.
        /// </summary>
        private List<String> beamsPreviouslyAdded = new List<String>();
        private List<String> nodesPreviouslyAdded = new List<String>();
        private List<String> trussesPreviouslyAdded = new List<String>();
        private List<String> shellsPreviouslyAdded = new List<String>();
        private List<String> springsPreviouslyAdded = new List<String>();
        /// <summary>
        /// Builds the window for the scenario of the main window. The data-type combo box is filled
        /// first; then chartsActive is enabled and index 0 is selected, which runs
        /// datas_SelectionChanged to set up the sub-selectors and lists. For Scenario.None, or any
        /// scenario without a case, the window is closed and no model is created, which is why the
        /// legend and the final refresh are guarded against a null model.
        /// </summary>
        public Charts(MainWindow diamond)
        {
            this.diamond = diamond;

            InitializeComponent();

            Title = diamond.Title;

            //populate datas combobix accorging to type of problem
            switch (diamond.TypeScenario)
            {       
                //static scenario
                case Scenario.Mechanical:
                    // Mechanical results get an untitled model; the title and axis captions are
                    // set later for each data type in datas_SelectionChanged.
                    chart.Model = new PlotModel();

                    datas.Items.Add("Displacement");

                    // Beam force items depend on the dimension: a 2D model lists only axial force,
                    // shear Vz and moment Mz, while any other NDim lists all seven beam
                    // quantities. Each string must match a case in datas_SelectionChanged,
                    // gauss_SelectionChanged and WorkWithThisElement exactly, because those
                    // methods dispatch on the text.
                    if (diamond.HaveMnvinBeams)
                    {
                        if (diamond.NDim == 2)
                        {
                            datas.Items.Add("Beam Axial Force");
                            datas.Items.Add("Beam Shear Force Vz");
                            datas.Items.Add("Beam Bending Moment Mz");
                        }
                        else
                        {
                            datas.Items.Add("Beam Axial Force");
                            datas.Items.Add("Beam Shear Force Vy");
                            datas.Items.Add("Beam Shear Force Vz");
                            datas.Items.Add("Beam Radial Moment Mr2");
                            datas.Items.Add("Beam Bending Moment My");
                            datas.Items.Add("Beam Bending Moment Mz");
                            datas.Items.Add("Beam Warping Moment Mw");
                        }
                    }
                    
                    // Each optional result group is offered only when the matching flag on the
                    // main window is set.
                    if (diamond.HaveNinTrusses)
                    {
                        datas.Items.Add("Truss Axial Force");
                    }

                    if (diamond.HaveNinSprings)
                    {
                        datas.Items.Add("Spring Axial Force");
                        datas.Items.Add("Spring Pressure");
                    }

                    // Shell bending items. These and the membrane items below share the surface
                    // selector, whose index is the second index into the shell force arrays.
                    if (diamond.HavePrnmxShell)
                    {
                        datas.Items.Add("Bending Force Mx");
                        datas.Items.Add("Bending Force My");
                        datas.Items.Add("Bending Force Mxy");
                        datas.Items.Add("Bending Force M1");
                        datas.Items.Add("Bending Force M2");
                    }

                    if (diamond.HavePrnnxShell)
                    {
                        datas.Items.Add("Membrane Force Nx");
                        datas.Items.Add("Membrane Force Ny");
                        datas.Items.Add("Membrane Force Nxy");
                        datas.Items.Add("Membrane Force N1");
                        datas.Items.Add("Membrane Force N2");
                    }

                    // Reactions are plotted per node and per DOF, like displacements, and reuse
                    // the DOF selector.
                    if (diamond.HaveReactions)
                    {
                        datas.Items.Add("Reactions");
                    }

                    // Fiber-level beam results are offered independently of each other; each later
                    // needs both a Gauss point and a fiber selection before any beam list is
                    // built.
                    if(diamond.HaveStressesInBeam)
                    {
                        datas.Items.Add("Beam Stresses");
                    }

                    if (diamond.HaveStrainsInBeam)
                    {
                        datas.Items.Add("Beam Strains");
                    }

                    if(diamond.HaveModulusInBeam)
                    {
                        datas.Items.Add("Beam Tangent Modulus");
                    }

                    break;
                // Both temperature scenarios plot nodal temperatures only, so the DOF and surface
                // selectors are hidden and the axis captions are set once here;
                // datas_SelectionChanged never changes the captions for Temperature.
                case Scenario.OldTemperat:
                    dofGroupBox.Visibility = surfaceGroupBox.Visibility = Visibility.Collapsed;
                    
                    datas.Items.Add("Temperature");

                    chart.Model = new PlotModel { Title = "Time - Temperature Plot" };
                    xAxisTitle = "Time [sec]";
                    yAxisTitle = "Temperature [°C]";
                    break;

                // The newer temperature format is set up exactly like the old one; the two differ
                // only in where WorkWithThisElement reads the steps.
                case Scenario.Temperature:
                    dofGroupBox.Visibility = surfaceGroupBox.Visibility = Visibility.Collapsed;
                    datas.Items.Add("Temperature");

                    chart.Model = new PlotModel { Title = "Time - Temperature Plot" };
                    xAxisTitle = "Time [sec]";
                    yAxisTitle = "Temperature [°C]";
                    break;

                // With no scenario, chart.Model stays null and the window closes.
                case Scenario.None:
                    Close();
                    break;
                    
                default:
                    Close();
                    break;
            }

            chart.Model?.Legends.Add(new OxyPlot.Legends.Legend()); //OxyPlot 2.1+ shows the series titles through a Legend
            // Enabled only after the combo box is filled, so adding the items didn't run the
            // handler; selecting index 0 now runs datas_SelectionChanged once for the first item.
            chartsActive = true;
            datas.SelectedIndex = 0;

            //fix action for mouse left click
            customController = new PlotController();
            // Left mouse down gets no default action, and entering the plot area shows the tracker
            // snapped to the nearest data point, so values are read by hovering.
            customController.UnbindMouseDown(OxyMouseButton.Left);
            customController.BindMouseEnter(PlotCommands.HoverSnapTrack);

            //SortLists here
            SortLists();

            // Applies the axis captions after the selection handler has built the lists; skipped
            // when the window closed without a model.
            if (chart.Model != null)
                refreshChart();
        }
        /// <summary>
        /// Resets the chart for a new data type: it hides every sub-selector, drops all series and
        /// both lists, then sets the title and captions for the type and shows the selector it
        /// needs. Types with a selector (DOF, Gauss point, surface, sections) leave list building
        /// to that selector's handler by selecting its first entry. Truss and spring types have no
        /// selector and rebuild their lists here.
        /// </summary>
        private void datas_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!chartsActive) return;
            // A cleared combo box reports index -1; with nothing selected there is nothing to
            // build.
            if (datas.SelectedIndex == -1) return;
            //hide sections
            elementsSectionGroupBox.Visibility = pointsSectionGroupBox.Visibility = nGaussGroupBox.Visibility = dofGroupBox.Visibility= surfaceGroupBox.Visibility = fibersGroupBox.Visibility = Visibility.Collapsed;

            //clear plotmodel
            chart.Model.Series.Clear();
            // Keeps the series map in step with the emptied model; a stale key would make a later
            // Add for the same element throw.
            lineByNodes.Clear();
            chart.InvalidatePlot(true);

            //clear current displaying table
            added.Items.Clear();
            // Both lists are emptied even for types whose lists are rebuilt later by a selector
            // handler, so entries of another element type are not left on screen.
            notAdded.Items.Clear();


            //populate sections with data
            switch ((string)datas.SelectedItem)
            {
                case "Temperature":
                    // Temperature keeps the axis captions set in the constructor.
                    chart.Model.Title = "Temperature";
                    
                    //only populate with nodes
                    //sections combo boxes will be populated with data if the temps are transient and not static
                    if (diamond.NumberSections == NumberSections.Multiple)
                    {
                        // Section selectors are shown only for multi-section temperature results;
                        // single-section data has one temperature history per node.
                        elementsSectionGroupBox.Visibility = pointsSectionGroupBox.Visibility = Visibility.Visible;
                    }
                    else
                        elementsSectionGroupBox.Visibility = pointsSectionGroupBox.Visibility = Visibility.Collapsed;

                    if (diamond.NumberSections == NumberSections.Multiple)
                    {
                        // Handlers stay off while the section combo boxes are refilled with the
                        // distinct ElementSection and PointSection values, skipping values already
                        // present.
                        chartsActive = false;
                        elements.Items.Clear();
                        points.Items.Clear();

                        // The new format stores sections as SectionTemps entries, and the old one
                        // as StepTempOld records that each carry their section numbers. Both
                        // provide int values, which WorkWithThisElement casts back from
                        // SelectedItem.
                        if(diamond.TypeScenario == Scenario.Temperature)
                        {
                            foreach (SectionTemps st in diamond.SecsTemp)
                            {
                                if (!elements.Items.Contains(st.ElementSection))
                                    elements.Items.Add(st.ElementSection);
                                if (!points.Items.Contains(st.PointSection))
                                    points.Items.Add(st.PointSection);
                            }
                        }
                        else if(diamond.TypeScenario == Scenario.OldTemperat)
                        {
                            foreach(StepTempOld st in diamond.StepsTempOld)
                            {
                                if (!elements.Items.Contains(st.ElementSection))
                                    elements.Items.Add(st.ElementSection);
                                if (!points.Items.Contains(st.PointSection))
                                    points.Items.Add(st.PointSection);
                            }
                        }
                        
                        
                        chartsActive = true;

                        // With handlers on again, the assignment runs right to left: points is set
                        // first, then elements. Each change runs its handler, which repopulates
                        // the node list and adds remembered nodes again.
                        elements.SelectedIndex = points.SelectedIndex = 0;
                    }

                    // Lists every node as not added and clears the series; this case does not add
                    // remembered nodes back after this call.
                    populateWithNodes();
                    break;


                // Displacement lists DOFs 1 to NDofMax. Selecting the first DOF runs
                // dof_SelectionChanged, which writes the final y caption and builds the node list,
                // so the caption set here is replaced there.
                case "Displacement":
                    chart.Model.Title = "Displacements";
                    xAxisTitle = "Time [sec]";
                    yAxisTitle = "DOF1 [m]";
                    // Handlers are off while the DOF items are replaced.
                    chartsActive = false;
                    dofGroupBox.Visibility = Visibility.Visible;
                    // Clearing also resets the DOF selection to -1. The later SelectedIndex = 0 is
                    // therefore a real change and raises the event even if DOF 1 was selected
                    // before.
                    dof.Items.Clear();

                    //add dofs
                    for(int i =0; i< diamond.NDofMax; i++)
                    {
                        dof.Items.Add((i + 1));
                    }

                    chartsActive = true;

                    dof.SelectedIndex = 0;

                    break;


                // Beam force types show the Gauss point selector with points 1 to
                // NIntegrationPoints. Choosing point 1 runs gauss_SelectionChanged, which rewrites
                // this caption with the point number and builds the beam list.
                case "Beam Axial Force":
                    chart.Model.Title = "Axial Force In Beam";
                    xAxisTitle = "Time [sec]";
                    yAxisTitle = "N1 [N]";

                    chartsActive = false;
                    gauss.Items.Clear();
                    nGaussGroupBox.Visibility = Visibility.Visible;

                    for(int i = 0; i< diamond.NIntegrationPoints; i++)
                    {
                        gauss.Items.Add((i+1));
                    }

                    chartsActive = true;
                    gauss.SelectedIndex = 0;

                    break;

                case "Beam Shear Force Vy":
                    chart.Model.Title = "Shear Force Vy In Beam ";
                    xAxisTitle = "Time [sec]";
                    yAxisTitle = "Vy1 [N]";

                    chartsActive = false;
                    gauss.Items.Clear();
                    nGaussGroupBox.Visibility = Visibility.Visible;

                    for (int i = 0; i < diamond.NIntegrationPoints; i++)
                    {
                        gauss.Items.Add((i + 1));
                    }

                    chartsActive = true;
                    gauss.SelectedIndex = 0;

                    break;

                case "Beam Shear Force Vz":
                    chart.Model.Title = "Shear Force Vz In Beam";
                    xAxisTitle = "Time [sec]";
                    yAxisTitle = "Vz1 [N]";

                    chartsActive = false;
                    gauss.Items.Clear();
                    nGaussGroupBox.Visibility = Visibility.Visible;

                    for (int i = 0; i < diamond.NIntegrationPoints; i++)
                    {
                        gauss.Items.Add((i + 1));
                    }

                    chartsActive = true;
                    gauss.SelectedIndex = 0;
                    break;

                // Same Gauss point setup as the other beam forces. The handler writes "Mr2 n [Nm]"
                // with a space, so the point number is not run into the 2.
                case "Beam Radial Moment Mr2":
                    chart.Model.Title = "Radial Moment Mr2 In Beam";
                    xAxisTitle = "Time [sec]";
                    yAxisTitle = "Mr2 1 [N]";

                    chartsActive = false;
                    gauss.Items.Clear();
                    nGaussGroupBox.Visibility = Visibility.Visible;

                    for (int i = 0; i < diamond.NIntegrationPoints; i++)
                        gauss.Items.Add((i + 1));
                    
                    chartsActive = true;
                    gauss.SelectedIndex = 0;
                    break;

                case "Beam Bending Moment My":
                    chart.Model.Title = "Bending Moment My In Beam";
                    xAxisTitle = "Time [sec]";
                    yAxisTitle = "My1 [Nm]";

                    chartsActive = false;
                    gauss.Items.Clear();
                    nGaussGroupBox.Visibility = Visibility.Visible;

                    for (int i = 0; i < diamond.NIntegrationPoints; i++)
                        gauss.Items.Add((i + 1));

                    chartsActive = true;
                    gauss.SelectedIndex = 0;
                    break;

                case "Beam Bending Moment Mz":
                    chart.Model.Title = "Bending Moment Mz In Beam";
                    xAxisTitle = "Time [sec]";
                    yAxisTitle = "Mz1 [Nm]";

                    chartsActive = false;
                    gauss.Items.Clear();
                    nGaussGroupBox.Visibility = Visibility.Visible;

                    for (int i = 0; i < diamond.NIntegrationPoints; i++)
                        gauss.Items.Add((i + 1));

                    chartsActive = true;
                    gauss.SelectedIndex = 0;
                    break;

                case "Beam Warping Moment Mw":
                    chart.Model.Title = "Warping Moment Mw In Beam";
                    xAxisTitle = "Time [sec]";
                    yAxisTitle = "Mw1 [Nm]";

                    chartsActive = false;
                    gauss.Items.Clear();
                    nGaussGroupBox.Visibility = Visibility.Visible;

                    for (int i = 0; i < diamond.NIntegrationPoints; i++)
                        gauss.Items.Add((i + 1));

                    chartsActive = true;
                    gauss.SelectedIndex = 0;
                    break;

                // Trusses have no sub-selector, so the list is built, remembered trusses are added
                // again and the axes are refreshed directly here.
                case "Truss Axial Force":
                    chart.Model.Title = "Axial Force In Truss";
                    xAxisTitle = "Time [sec]";
                    yAxisTitle = "Nx [N]";

                    populateWithTrusses();

                    addPreviousActiveElems();

                    refreshChart();

                    break;

                // Spring force and spring pressure share the spring list and the remembered spring
                // entries; only the y caption and the array read in WorkWithThisElement differ.
                case "Spring Axial Force":
                    chart.Model.Title = "Axial Force In Spring";
                    xAxisTitle = "Time [sec]";
                    yAxisTitle = "Nx [kN]";

                    populateWithSprings();

                    addPreviousActiveElems();

                    refreshChart();
                    break;

                case "Spring Pressure":
                    chart.Model.Title = "Pressure In Spring";
                    xAxisTitle = "Time [sec]";
                    yAxisTitle = "Nx [kN/m²]";

                    populateWithSprings();

                    addPreviousActiveElems();
                    refreshChart();
                    break;

                // Shell quantities use the surface selector. If surface 1 is already selected,
                // setting index 0 again would not raise SelectionChanged. The index is therefore
                // first moved to -1 with handlers off, so the SelectedIndex = 0 that follows, with
                // handlers on, always runs surface_SelectionChanged, which builds the shell list.
                case "Bending Force Mx":
                    chart.Model.Title = "Bending Force Mx In Shell";
                    xAxisTitle = "Time [sec]";
                    yAxisTitle = "Bending Force Mx [kNm/m]";

                    surfaceGroupBox.Visibility = Visibility.Visible;
                    chartsActive = false;

                    if (surface.SelectedIndex == 0)
                        surface.SelectedIndex = -1;

                    chartsActive = true;

                    surface.SelectedIndex = 0;
                    break;

                case "Bending Force My":
                    chart.Model.Title = "Bending Force My In Shell";
                    xAxisTitle = "Time [sec]";
                    yAxisTitle = "Bending Force My [kNm/m]";

                    surfaceGroupBox.Visibility = Visibility.Visible;
                    chartsActive = false;

                    if (surface.SelectedIndex == 0)
                        surface.SelectedIndex = -1;

                    chartsActive = true;

                    surface.SelectedIndex = 0;
                    break;

                case "Bending Force Mxy":
                    chart.Model.Title = "Bending Force Mxy In Shell";
                    xAxisTitle = "Time [sec]";
                    yAxisTitle = "Bending Force Mxy [kNm/m]";

                    surfaceGroupBox.Visibility = Visibility.Visible;
                    chartsActive = false;

                    if (surface.SelectedIndex == 0)
                        surface.SelectedIndex = -1;

                    chartsActive = true;

                    surface.SelectedIndex = 0;
                    break;

                case "Bending Force M1":
                    chart.Model.Title = "Bending Force M1 In Shell";
                    xAxisTitle = "Time [sec]";
                    yAxisTitle = "Bending Force M1 [kNm/m]";

                    surfaceGroupBox.Visibility = Visibility.Visible;
                    chartsActive = false;

                    if (surface.SelectedIndex == 0)
                        surface.SelectedIndex = -1;

                    chartsActive = true;

                    surface.SelectedIndex = 0;
                    break;

                case "Bending Force M2":
                    chart.Model.Title = "Bending Force M2 In Shell";
                    xAxisTitle = "Time [sec]";
                    yAxisTitle = "Bending Force M2 [kNm/m]";

                    surfaceGroupBox.Visibility = Visibility.Visible;
                    chartsActive = false;

                    if (surface.SelectedIndex == 0)
                        surface.SelectedIndex = -1;

                    chartsActive = true;

                    surface.SelectedIndex = 0;
                    break;

                // Membrane forces use the same forced surface reselection as the bending forces
                // above.
                case "Membrane Force Nx":
                    chart.Model.Title = "Membrane Force Nx In Shell";
                    xAxisTitle = "Time [sec]";
                    yAxisTitle = "Membrane Force Nx [kN/m]";

                    surfaceGroupBox.Visibility = Visibility.Visible;
                    chartsActive = false;

                    if (surface.SelectedIndex == 0)
                        surface.SelectedIndex = -1;

                    chartsActive = true;

                    surface.SelectedIndex = 0;
                    break;

                case "Membrane Force Ny":
                    chart.Model.Title = "Membrane Force Ny In Shell";
                    xAxisTitle = "Time [sec]";
                    yAxisTitle = "Membrane Force Ny [kN/m]";

                    surfaceGroupBox.Visibility = Visibility.Visible;
                    chartsActive = false;

                    if (surface.SelectedIndex == 0)
                        surface.SelectedIndex = -1;

                    chartsActive = true;

                    surface.SelectedIndex = 0;
                    break;

                case "Membrane Force Nxy":
                    chart.Model.Title = "Membrane Force Nxy In Shell";
                    xAxisTitle = "Time [sec]";
                    yAxisTitle = "Membrane Force Nxy [kN/m]";

                    surfaceGroupBox.Visibility = Visibility.Visible;
                    chartsActive = false;

                    if (surface.SelectedIndex == 0)
                        surface.SelectedIndex = -1;

                    chartsActive = true;

                    surface.SelectedIndex = 0;
                    break;

                case "Membrane Force N1":
                    chart.Model.Title = "Membrane Force N1 In Shell";
                    xAxisTitle = "Time [sec]";
                    yAxisTitle = "Membrane Force N1 [kN/m]";

                    surfaceGroupBox.Visibility = Visibility.Visible;
                    chartsActive = false;

                    if (surface.SelectedIndex == 0)
                        surface.SelectedIndex = -1;

                    chartsActive = true;

                    surface.SelectedIndex = 0;
                    break;

                case "Membrane Force N2":
                    chart.Model.Title = "Membrane Force N2 In Shell";
                    xAxisTitle = "Time [sec]";
                    yAxisTitle = "Membrane Force N2 [kN/m]";

                    surfaceGroupBox.Visibility = Visibility.Visible;
                    chartsActive = false;

                    if (surface.SelectedIndex == 0)
                        surface.SelectedIndex = -1;

                    chartsActive = true;

                    surface.SelectedIndex = 0;
                    break;

                // Reactions reuse the DOF selector of Displacement; dof_SelectionChanged then
                // captions DOF n as a force F or a moment M.
                case "Reactions":
                    chart.Model.Title = "Reactions";
                    xAxisTitle = "Time [sec]";
                    yAxisTitle = "DOF [N]";
                    chartsActive = false;
                    dofGroupBox.Visibility = Visibility.Visible;
                    dof.Items.Clear();

                    //add dofs
                    for (int i = 0; i < diamond.NDofMax; i++)
                    {
                        dof.Items.Add((i + 1));
                    }

                    chartsActive = true;

                    dof.SelectedIndex = 0;

                    break;

                // Fiber quantities take two steps. Choosing Gauss point 1 runs
                // gauss_SelectionChanged, which fills the fiber selector and selects fiber 1.
                // fibers_SelectionChanged then builds the beam list.
                case "Beam Stresses":
                    chart.Model.Title = "Stresses In Beam";
                    xAxisTitle = "Time [sec]";
                    yAxisTitle = "σ [N/mm²]";

                    chartsActive = false;
                    gauss.Items.Clear();
                    nGaussGroupBox.Visibility = Visibility.Visible;

                    for (int i = 0; i < diamond.NIntegrationPoints; i++)
                    {
                        gauss.Items.Add((i + 1));
                    }

                    chartsActive = true;
                    gauss.SelectedIndex = 0;

                    break;

                case "Beam Strains":
                    chart.Model.Title = "Strains In Beam";
                    xAxisTitle = "Time [sec]";
                    yAxisTitle = "ε [-]";

                    chartsActive = false;
                    gauss.Items.Clear();
                    nGaussGroupBox.Visibility = Visibility.Visible;

                    for (int i = 0; i < diamond.NIntegrationPoints; i++)
                    {
                        gauss.Items.Add((i + 1));
                    }

                    chartsActive = true;
                    gauss.SelectedIndex = 0;

                    break;

                case "Beam Tangent Modulus":
                    chart.Model.Title = "Tangent Modulus In Beam";
                    xAxisTitle = "Time [sec]";
                    yAxisTitle = "Ε [N/mm²]";

                    chartsActive = false;
                    gauss.Items.Clear();
                    nGaussGroupBox.Visibility = Visibility.Visible;

                    for (int i = 0; i < diamond.NIntegrationPoints; i++)
                    {
                        gauss.Items.Add((i + 1));
                    }

                    chartsActive = true;
                    gauss.SelectedIndex = 0;

                    break;

                // A data string with no case here closes the window.
                default:
                    Close();
                    break;
            }
        }

        /// <summary>
        /// Sets the y caption for the chosen DOF, then rebuilds the node list and adds remembered
        /// nodes again so their series are read for the new DOF. The caption must come first
        /// because WorkWithThisElement copies it into each series' tracker format.
        /// </summary>
        private void dof_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!chartsActive) return;
            switch ((string)datas.SelectedItem)
            {
                case "Displacement":
                    // Captions follow the DOF number: 1 and 2 are δ in metres, 3 is θ in radians
                    // for NDim 2 and δ otherwise, and 4 and up are θ. For example, n = 3 gives "θ3
                    // [rad]" in 2D and "δ3 [m]" in 3D, and n = 5 gives "θ5 [rad]".
                    int n = dof.SelectedIndex + 1;

                    if (n < 3)
                    {
                        yAxisTitle = "δ" + n + " [m]";
                    }
                    else
                    {
                        if (n == 3)
                        {
                            if (diamond.NDim == 2)
                                yAxisTitle = "θ" + n + " [rad]";
                            else
                                yAxisTitle = "δ" + n + " [m]";
                        }
                        else
                            yAxisTitle = "θ" + n + " [rad]";
                    }

                    break;

                case "Reactions":
                    // Reactions use the same numbering, with F in newtons where the displacement
                    // caption would be δ and M in newton-metres where it would be θ. For example,
                    // j = 4 gives "M4 [Nm]".
                    int j = dof.SelectedIndex + 1;

                    if (j < 3)
                    {
                        yAxisTitle = "F" + j + " [N]";
                    }
                    else
                    {
                        if (j == 3)
                        {
                            if (diamond.NDim == 2)
                                yAxisTitle = "M" + j + " [Nm]";
                            else
                                yAxisTitle = "F" + j + " [N]";
                        }
                        else
                            yAxisTitle = "M" + j + " [Nm]";
                    }

                    break;
            }

            // Runs for whichever data type is selected; only Displacement and Reactions show the
            // DOF selector.
            populateWithNodes();

            addPreviousActiveElems();
            refreshChart();
        }

        /// <summary>
        /// Builds the caption from the one-based surface number (index 1 gives "... in surface 2
        /// ..."). It then rebuilds the shell list and adds remembered shells again, so their series
        /// read the newly selected surface column.
        /// </summary>
        private void surface_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!chartsActive) return;
            int sim = surface.SelectedIndex + 1;
            switch ((string)datas.SelectedItem)
            {
                case "Bending Force Mx":
                    yAxisTitle = "Bending Force Mx in surface " + sim + " [kNm/m]";
                    break;

                case "Bending Force My":
                    yAxisTitle = "Bending Force My in surface " + sim + " [kNm/m]";
                    break;

                case "Bending Force Mxy":
                    yAxisTitle = "Bending Force Mxy in surface " + sim + " [kNm/m]";
                    break;

                case "Bending Force M1":
                    yAxisTitle = "Bending Force M1 in surface " + sim + " [kNm/m]";
                    break;

                case "Bending Force M2":
                    yAxisTitle = "Bending Force M2 in surface " + sim + " [kNm/m]";
                    break;

                case "Membrane Force Nx":
                    yAxisTitle = "Membrane Force Nx in surface " + sim + " [kN/m]";
                    break;

                case "Membrane Force Ny":
                    yAxisTitle = "Membrane Force Ny in surface " + sim + " [kN/m]";
                    break;

                case "Membrane Force Nxy":
                    yAxisTitle = "Membrane Force Nxy in surface " + sim + " [kN/m]";
                    break;

                case "Membrane Force N1":
                    yAxisTitle = "Membrane Force N1 in surface " + sim + " [kN/m]";
                    break;

                case "Membrane Force N2":
                    yAxisTitle = "Membrane Force N2 in surface " + sim + " [kN/m]";
                    break;
            }

            populateWithShells();

            addPreviousActiveElems();
            refreshChart();
        }
        /// <summary>
        /// For the force types, the caption gets the one-based point number (index 2 gives "N3 [N]"
        /// for axial force) and the beam list is rebuilt at once. Stresses, strains and tangent
        /// modulus also need a fiber, so for them this handler only refills the fiber selector and
        /// leaves list building to fibers_SelectionChanged. The refresh at the end runs for every
        /// case.
        /// </summary>
        private void gauss_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!chartsActive) return;
            switch ((string)datas.SelectedItem)
            {
                case "Beam Axial Force":
                    yAxisTitle = "N" + (gauss.SelectedIndex + 1) + " [N]";
                    populateWithBeams();

                    addPreviousActiveElems();
                    break;

                case "Beam Shear Force":
                    yAxisTitle = "V" + (gauss.SelectedIndex + 1) + " [N]";
                    populateWithBeams();

                    addPreviousActiveElems();
                    break;

                case "Beam Shear Force Vy":
                    yAxisTitle = "Vy" + (gauss.SelectedIndex + 1) + " [N]";
                    populateWithBeams();

                    addPreviousActiveElems();
                    break;

                case "Beam Shear Force Vz":
                    yAxisTitle = "Vz" + (gauss.SelectedIndex + 1) + " [N]";
                    populateWithBeams();

                    addPreviousActiveElems();
                    break;

                case "Beam Radial Moment Mr2":
                    yAxisTitle = "Mr2 " + (gauss.SelectedIndex + 1) + " [Nm]";
                    populateWithBeams();

                    addPreviousActiveElems();
                    break;

                case "Beam Bending Moment":
                    yAxisTitle = "M" + (gauss.SelectedIndex + 1) + " [Nm]";
                    populateWithBeams();

                    addPreviousActiveElems();
                    break;

                case "Beam Bending Moment My":
                    yAxisTitle = "My" + (gauss.SelectedIndex + 1) + " [Nm]";
                    populateWithBeams();

                    addPreviousActiveElems();
                    break;

                case "Beam Bending Moment Mz":
                    yAxisTitle = "Mz" + (gauss.SelectedIndex + 1) + " [Nm]";
                    populateWithBeams();

                    addPreviousActiveElems();
                    break;

                case "Beam Warping Moment Mw":
                    yAxisTitle = "Mw" + (gauss.SelectedIndex + 1) + " [Nm]";
                    populateWithBeams();

                    addPreviousActiveElems();
                    break;

                case "Beam Stresses":
                    // The fiber choices run from 1 to NFibers for every Gauss point; a beam whose
                    // stored data has fewer fibers fails in WorkWithThisElement with a message.
                    chartsActive = false;
                    fibers.Items.Clear();
                    fibersGroupBox.Visibility = Visibility.Visible;

                    for (int i = 0; i < diamond.NFibers; i++)
                    {
                        fibers.Items.Add((i + 1));
                    }

                    chartsActive = true;
                    fibers.SelectedIndex = 0;
                    break;

                case "Beam Strains":
                    chartsActive = false;
                    fibers.Items.Clear();
                    fibersGroupBox.Visibility = Visibility.Visible;

                    for (int i = 0; i < diamond.NFibers; i++)
                    {
                        fibers.Items.Add((i + 1));
                    }

                    chartsActive = true;
                    fibers.SelectedIndex = 0;
                    break;

                case "Beam Tangent Modulus":
                    chartsActive = false;
                    fibers.Items.Clear();
                    fibersGroupBox.Visibility = Visibility.Visible;

                    for (int i = 0; i < diamond.NFibers; i++)
                    {
                        fibers.Items.Add((i + 1));
                    }

                    chartsActive = true;
                    fibers.SelectedIndex = 0;
                    break;
                default:
                    break;
            }

            refreshChart();
        }

        /// <summary>
        /// A section change affects every temperature series, so the node list is rebuilt and
        /// remembered nodes are added again, read for the new element and point section.
        /// </summary>
        private void elements_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!chartsActive) return;
            populateWithNodes();

            addPreviousActiveElems();

            refreshChart();
        }

        /// <summary>
        /// Same rebuild as for an element-section change.
        /// </summary>
        private void points_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!chartsActive) return;
            populateWithNodes();

            addPreviousActiveElems();

            refreshChart();
        }

        /// <summary>
        /// The caption carries both indices, Gauss point first: Gauss index 1 with fiber index 0
        /// gives "σ2,1 [N/mm²]" for stresses. The beam list is then rebuilt and remembered beams
        /// are read again for that fiber.
        /// </summary>
        private void fibers_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!chartsActive) return;
            switch ((string)datas.SelectedItem)
            {
                case "Beam Stresses":
                    yAxisTitle = "σ" + (gauss.SelectedIndex + 1) + "," + (fibers.SelectedIndex + 1) + " [N/mm²]";
                    break;

                case "Beam Strains":
                    yAxisTitle = "ε" + (gauss.SelectedIndex + 1) + "," + (fibers.SelectedIndex + 1) + " [-]";
                    break;

                case "Beam Tangent Modulus":
                    yAxisTitle = "E" + (gauss.SelectedIndex + 1) + "," + (fibers.SelectedIndex + 1) + " [N/mm²]";
                    break;
            }

            populateWithBeams();

            addPreviousActiveElems();

            refreshChart();
        }
        //--------------------------buttons-------------------------//
        
        //add
        private void addElem_Click(object sender, RoutedEventArgs e)
        {
            //get not added selected elems
            var selectedElemsNotAdded = notAdded.SelectedItems.Cast<string>().ToList();

            // The selected entries are copied to a list first because moving them changes the list
            // boxes' item collections. Each entry is tried in reverse order. On failure its
            // message is shown and it stays not added; otherwise its series is already in the
            // chart and the entry moves across. SortLists then restores numeric order and records
            // the new added set for the current type.
            if(selectedElemsNotAdded.Count > 0)
            {
                String error;
                for(int i = selectedElemsNotAdded.Count - 1; i >= 0; i--)
                {
                    var elem = selectedElemsNotAdded[i];
                    if (!WorkWithThisElement(elem, out error))
                    {
                        MessageBox.Show(error);
                    }
                    else
                    {
                        added.Items.Add(selectedElemsNotAdded[i]);
                        notAdded.Items.Remove(selectedElemsNotAdded[i]);
                    }
                }
            }


            SortLists();

            refreshChart();
        }
        
        //remove
        private void remElem_Click(object sender, RoutedEventArgs e)
        {
            //get added selected elems
            var selectedElemsAdded = added.SelectedItems.Cast<string>().ToList();

            // For each selected added entry, the number after the first space identifies the
            // series: "Shell 12" gives 12 and key 11. The series leaves both the chart and the map
            // before the entry moves back to the not-added list.
            if (selectedElemsAdded.Count > 0)
            {
                for (int i = selectedElemsAdded.Count - 1; i >= 0; i--)
                {
                    var elem = selectedElemsAdded[i];
                    //stop plotting current element
                    int beginIndex = elem.IndexOf(" ") + 1;
                    int etiqOrNode = int.Parse(elem.Remove(0, beginIndex)) - 1;
                    chart.Model.Series.Remove(lineByNodes[etiqOrNode]);
                    lineByNodes.Remove(etiqOrNode);

                    notAdded.Items.Add(selectedElemsAdded[i]);
                    added.Items.Remove(selectedElemsAdded[i]);
                }
            }
            SortLists();
            refreshChart();
        }

        //remove All
        private void removeAllElem_Click(object sender, RoutedEventArgs e)
        {
            // Copies every added entry, selected or not, so the loop can change the list box while
            // it walks the copy.
            var selectedElemsAdded = new List<string>(added.Items.Count);
            selectedElemsAdded.AddRange(added.Items.Cast<string>());

            if(selectedElemsAdded.Count > 0)
            {
                for(int i = selectedElemsAdded.Count - 1; i >= 0; i--)
                {
                    var elem = selectedElemsAdded[i];
                    //stop plotting current element
                    int beginIndex = elem.IndexOf(" ") + 1;
                    int etiqOrNode = int.Parse(elem.Remove(0, beginIndex)) - 1;
                    chart.Model.Series.Remove(lineByNodes[etiqOrNode]);
                    lineByNodes.Remove(etiqOrNode);

                    notAdded.Items.Add(selectedElemsAdded[i]);
                    added.Items.Remove(selectedElemsAdded[i]);
                }

                // Sorting now records an empty remembered list for the current type, so later
                // selector changes add nothing back.
                SortLists();

                refreshChart();
                chart.Model.InvalidatePlot(true);
            }
        }

        /// <summary>
        /// Parses the typed number, adds each added entry with that number to the current selection
        /// and scrolls to it; existing selections are kept. The box is cleared whether or not the
        /// text parsed: "12" selects "Beam 12", while "abc" only clears the box.
        /// </summary>
        private void elemSelectAddedConfirm_Click(object sender, RoutedEventArgs e)
        {
            //select item written in textbox elemSelectAdded
            int number;
            if(int.TryParse(elemSelectAdded.Text, out number))
            {
                foreach(string elem in added.Items)
                {
                    //get position where number begin
                    int beginIndex = elem.IndexOf(" ") + 1;
                    
                    // Numbers are compared, not text, so typing "012" also matches entry 12.
                    if(int.Parse(elem.Remove(0, beginIndex)) == number)
                    {
                        added.SelectedItems.Add(elem);
                        added.ScrollIntoView(elem);
                    }
                }
            }

            elemSelectAdded.Text = "";
        }

        /// <summary>
        /// Same lookup for the not-added list, so an entry can be found by its number before
        /// pressing add.
        /// </summary>
        private void elemSelectNotAddedConfirm_Click(object sender, RoutedEventArgs e)
        {
            //select item written in textbox elemSelectNotAdded
            int number;
            if (int.TryParse(elemSelectNotAdded.Text, out number))
            {
                foreach (string elem in notAdded.Items)
                {
                    //get position where number begin
                    int beginIndex = elem.IndexOf(" ") + 1;

                    if (int.Parse(elem.Remove(0, beginIndex)) == number)
                    {
                        notAdded.SelectedItems.Add(elem);
                        notAdded.ScrollIntoView(elem);
                    }
                }
            }

            elemSelectNotAdded.Text = "";
        }

        /// <summary>
        /// Saves the chart as a PNG at its current on-screen size; File.Create overwrites any
        /// existing file with that name.
        /// </summary>
        private void btExport_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new SaveFileDialog();
            dlg.RestoreDirectory = false;
            dlg.Filter = "Portable Network Graphic (*.png)|*.png";

            // ShowDialog returns false or null when the dialog is cancelled; only true leads to a
            // file being written.
            bool? result = dlg.ShowDialog();

            if (result == true)
            {
                using (var stream = File.Create(dlg.FileName))
                {
                    // The casts drop the fractional part of the layout size, so an actual width of
                    // 812.6 becomes 812 pixels.
                    var export = new PngExporter { Width = (int)chart.ActualWidth, Height = (int)chart.ActualHeight };
                    export.Export(chart.Model, stream);
                }
            }
        }

        /// <summary>
        /// Passes the current model to the OxyPlot XPS exporter for printing.
        /// </summary>
        private void btPrint_Click(object sender, RoutedEventArgs e)
        {
            XpsExporter print = new XpsExporter();
            print.Print(chart.Model);
        }

        /// <summary>
        /// Resets the two default axes and every other axis to their automatic range, then pins the
        /// x minimum at 0 so the view starts at time zero. The invalidate with data update redraws
        /// the chart.
        /// </summary>
        private void btZoomAll_Click(object sender, RoutedEventArgs e)
        {
            chart.Model.DefaultXAxis.Reset();
            chart.Model.DefaultYAxis.Reset();
            chart.Model.ResetAllAxes();
            chart.Model.DefaultXAxis.Minimum = 0;

            chart.Model.InvalidatePlot(true);
        }

        private void btCopyDataFromChart_Click(object sender, RoutedEventArgs e)
        {
            CopyDataFromChart();
        }

        /// <summary>
        /// Handled in the window's preview phase, so Ctrl+C copies the chart table whichever
        /// control inside the window has focus. The modifier test is exact, so Ctrl+Shift+C does
        /// not copy.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.C && Keyboard.Modifiers == ModifierKeys.Control)
            {
                CopyDataFromChart();
            }
        }

        //--------------funcs-----------------------//
        private void refreshChart()
        {
            // Requests a redraw with data update, then writes the stored captions to the default
            // axes and resets their zoom. The default axes are null-checked because OxyPlot
            // creates them only when the model is updated.
            chart.Model.InvalidatePlot(true);
            if (chart.Model.DefaultXAxis != null)
            {
                chart.Model.DefaultXAxis.Title = xAxisTitle;
                chart.Model.DefaultXAxis.Reset();
            }
            if (chart.Model.DefaultYAxis != null)
            {
                chart.Model.DefaultYAxis.Title = yAxisTitle;
                chart.Model.DefaultYAxis.Reset();
            }


        }

        /// <summary>
        /// Adds the remembered entries of the current type back after a populateWith call has
        /// emptied the lists. It walks the full element array in order and rebuilds the series for
        /// each remembered entry through WorkWithThisElement. Entries that fail are skipped without
        /// a message and stay not added. Because SortLists then overwrites the remembered list with
        /// what is actually added, failed entries are forgotten.
        /// </summary>
        private void addPreviousActiveElems()
        {
            switch (currentType)
            {
                case TypeActive.Nodes:
                    // Nodes have no etiquette; their names use the one-based position in
                    // ListNodes, matching populateWithNodes.
                    for (int i = 0; i < diamond.ListNodes.Count; i++)
                    {
                        var elem = "Node " + (i + 1);
                        String error;
                        // Only entries that are remembered and whose series builds move to added;
                        // the error text is discarded here.
                        if(nodesPreviouslyAdded.Contains(elem) && WorkWithThisElement(elem, out error))
                        {
                            notAdded.Items.Remove(elem);
                            added.Items.Add(elem);
                        }
                    }
                    break;

                case TypeActive.Beams:
                    for (int i = 0; i < diamond.Beams.Length; i++)
                    {
                        // Beam, shell, spring and truss names use the etiquette and must be built
                        // exactly as in the populateWith methods for Contains to match.
                        var elem = "Beam " + diamond.Beams[i].Etiquette;
                        String error;
                        if (beamsPreviouslyAdded.Contains(elem) && WorkWithThisElement(elem, out error))
                        {
                            notAdded.Items.Remove(elem);
                            added.Items.Add(elem);
                        }
                    }
                    break;

                case TypeActive.Shells:
                    for (int i = 0; i < diamond.Shells.Length; i++)
                    {
                        var elem = "Shell " + diamond.Shells[i].Etiquette;
                        String error;
                        if (shellsPreviouslyAdded.Contains(elem) && WorkWithThisElement(elem, out error))
                        {
                            notAdded.Items.Remove(elem);
                            added.Items.Add(elem);
                        }
                    }
                    break;

                case TypeActive.Springs:
                    for (int i = 0; i < diamond.Springs.Length; i++)
                    {
                        var elem = "Spring " + diamond.Springs[i].Etiquette;
                        String error;
                        if (springsPreviouslyAdded.Contains(elem) && WorkWithThisElement(elem, out error))
                        {
                            notAdded.Items.Remove(elem);
                            added.Items.Add(elem);
                        }
                    }
                    break;

                case TypeActive.Trusses:
                    for (int i = 0; i < diamond.Trusses.Length; i++)
                    {
                        var elem = "Truss " + diamond.Trusses[i].Etiquette;
                        String error;
                        if (trussesPreviouslyAdded.Contains(elem) && WorkWithThisElement(elem, out error))
                        {
                            notAdded.Items.Remove(elem);
                            added.Items.Add(elem);
                        }
                    }
                    break;
            }

            previousType = currentType;
            SortLists();
        }


        /// <summary>
        /// Builds the series for one list entry and the selected data type, and adds it to both the
        /// chart model and lineByNodes. The entry text is cut after its fixed prefix to get the
        /// number: 5 characters for "Node " and "Beam ", 6 for "Truss " and "Shell ", and 7 for
        /// "Spring ". On success it returns true with a null error. When a step lacks the needed
        /// data it returns false with a message, and the series is neither plotted nor mapped.
        /// Every point's x value is the step time.
        /// </summary>
        private bool WorkWithThisElement(string elem, out string error)
        {
            bool worked = true;
            String errorTxt = null;
            LineSeries line;
            var dataType = (string)datas.SelectedItem;
            switch (dataType)
            {
                case "Temperature":
                    {
                        // Node numbers are one-based and Temperatures is indexed by node number
                        // minus 1, so "Node 7" reads Temperatures[6].
                        var elemId = int.Parse(elem.Remove(0, 5));
                        // Markers, no smoothing and no tracker interpolation, so hovering shows
                        // only stored step values. In the tracker format, {0} is the series title,
                        // {2} the x value and {4} the y value, each with five significant digits.
                        // The current captions are copied in as text, so a later caption change
                        // does not relabel series that already exist.
                        var serieTemp = new LineSeries
                        {
                            Title = "Node " + elemId,
                            MarkerType = MarkerType.Circle,
                            InterpolationAlgorithm = null,
                            CanTrackerInterpolatePoints = false,
                            TrackerFormatString = "{0}\n" + xAxisTitle + " : {2:G5}\n" + yAxisTitle + " : {4:G5}"
                        };

                        line = serieTemp;
                        // Old format: single-section data takes every step, while multi-section
                        // data keeps only steps whose element and point sections equal the
                        // selected combo values.
                        if (diamond.TypeScenario == Scenario.OldTemperat)
                        {
                            for (int i = 0; i < diamond.StepsTempOld.Count; i++)
                            {
                                if (diamond.NumberSections == NumberSections.Single)
                                {
                                    // Single-section steps hold one temperature per node.
                                    line.Points.Add(new DataPoint(diamond.StepsTempOld[i].Time, diamond.StepsTempOld[i].Temperatures[elemId - 1]));
                                }
                                else
                                {
                                    if (diamond.StepsTempOld[i].ElementSection == (int)elements.SelectedItem && diamond.StepsTempOld[i].PointSection == (int)points.SelectedItem)
                                    {
                                        line.Points.Add(new DataPoint(diamond.StepsTempOld[i].Time, diamond.StepsTempOld[i].Temperatures[elemId - 1]));
                                    }
                                }
                            }
                        }
                        else if (diamond.TypeScenario == Scenario.Temperature)
                        {
                            // New format: single-section data reads StepsTemp directly;
                            // multi-section data plots the StepTemps of each SectionTemps entry
                            // that matches both selected sections.
                            if (diamond.NumberSections == NumberSections.Single)
                            {
                                foreach (StepTemp step in diamond.StepsTemp)
                                {
                                    line.Points.Add(new DataPoint(step.Time, step.Temperatures[elemId - 1]));
                                }
                            }
                            else
                            {
                                foreach (SectionTemps st in diamond.SecsTemp)
                                {
                                    if (st.ElementSection == (int)elements.SelectedItem && st.PointSection == (int)points.SelectedItem)
                                    {
                                        foreach (StepTemp step in st.StepTemps)
                                        {
                                            line.Points.Add(new DataPoint(step.Time, step.Temperatures[elemId - 1]));
                                        }
                                    }
                                }
                            }
                        }

                        // Model and map are updated together, because the remove buttons and the
                        // clipboard copy expect every plotted series to have its map entry.
                        chart.Model.Series.Add(line);
                        lineByNodes.Add(elemId - 1, line);
                        break;
                    }


                case "Displacement":
                    {
                        var elemId = int.Parse(elem.Remove(0, 5));
                        var serieDisp = new LineSeries
                        {
                            Title = "Node " + elemId,
                            MarkerType = MarkerType.Circle,
                            InterpolationAlgorithm = null,
                            CanTrackerInterpolatePoints = false,
                            TrackerFormatString = "{0}\n" + xAxisTitle + " : {2:G5}\n" + yAxisTitle + " : {4:G5}"
                        };
                        line = serieDisp;

                        // The one-based DOF from the selector; the switch below maps 1 to 7 onto
                        // the matching displacement field.
                        var currentDof = dof.SelectedIndex + 1;

                        for (int i = 0; i < diamond.StepsDisp.Count; i++)
                        {
                            // TypeOfDisplacement is checked against the selected DOF at every
                            // step. A node with value 3 asked for DOF 4 fails at the first step,
                            // and the partly built series is dropped.
                            if (diamond.StepsDisp[i].Displacements[elemId - 1].TypeOfDisplacement < currentDof)
                            {
                                error = "Node " + elemId + " does not have data for DOF " + currentDof;
                                return false;
                            }

                            switch (currentDof)
                            {
                                case 1:
                                    line.Points.Add(new DataPoint(diamond.StepsDisp[i].Time, diamond.StepsDisp[i].Displacements[elemId - 1].Displacement1));
                                    break;
                                case 2:
                                    line.Points.Add(new DataPoint(diamond.StepsDisp[i].Time, diamond.StepsDisp[i].Displacements[elemId - 1].Displacement2));
                                    break;
                                case 3:
                                    line.Points.Add(new DataPoint(diamond.StepsDisp[i].Time, diamond.StepsDisp[i].Displacements[elemId - 1].Displacement3));
                                    break;
                                case 4:
                                    line.Points.Add(new DataPoint(diamond.StepsDisp[i].Time, diamond.StepsDisp[i].Displacements[elemId - 1].Displacement4));
                                    break;
                                case 5:
                                    line.Points.Add(new DataPoint(diamond.StepsDisp[i].Time, diamond.StepsDisp[i].Displacements[elemId - 1].Displacement5));
                                    break;
                                case 6:
                                    line.Points.Add(new DataPoint(diamond.StepsDisp[i].Time, diamond.StepsDisp[i].Displacements[elemId - 1].Displacement6));
                                    break;
                                case 7:
                                    line.Points.Add(new DataPoint(diamond.StepsDisp[i].Time, diamond.StepsDisp[i].Displacements[elemId - 1].Displacement7));
                                    break;
                            }
                        }

                        lineByNodes.Add(elemId - 1, line);
                        chart.Model.Series.Add(line);
                        break;
                    }


                case "Beam Axial Force":
                    {
                        // "Beam " is 5 characters, so "Beam 12" yields etiquette 12.
                        // getElemFromEtiquette turns the etiquette into the position used as the
                        // first index of MNVForcesInBeams; the selected Gauss index is the second.
                        var etiquette = int.Parse(elem.Remove(0, 5));
                        var indexToAddValues = diamond.getElemFromEtiquette(diamond.Beams, etiquette);
                        var serieNa1 = new LineSeries
                        {
                            Title = "Beam " + etiquette,
                            MarkerType = MarkerType.Circle,
                            InterpolationAlgorithm = null,
                            CanTrackerInterpolatePoints = false,
                            TrackerFormatString = "{0}\n" + xAxisTitle + " : {2:G5}\n" + yAxisTitle + " : {4:G5}"
                        };

                        line = serieNa1;
                        // Zero-based Gauss index as selected; the caption shows it plus one.
                        int gaussIndex = gauss.SelectedIndex;

                        for (int i = 0; i < diamond.StepsDisp.Count; i++)
                        {
                            line.Points.Add(new DataPoint(diamond.StepsDisp[i].Time, diamond.StepsDisp[i].MNVForcesInBeams[indexToAddValues, gaussIndex].AxialForce));
                        }

                        // Keyed by etiquette minus 1, not by array position, so removal can
                        // rebuild the key from the entry text alone.
                        lineByNodes.Add(etiquette - 1, line);
                        chart.Model.Series.Add(line);
                        break;
                    }


                case "Beam Shear Force Vy":
                    {
                        var etiquette = int.Parse(elem.Remove(0, 5));
                        var indexToAddValues = diamond.getElemFromEtiquette(diamond.Beams, etiquette);

                        var serieVy1 = new LineSeries
                        {
                            Title = "Beam " + etiquette,
                            MarkerType = MarkerType.Circle,
                            InterpolationAlgorithm = null,
                            CanTrackerInterpolatePoints = false,
                            TrackerFormatString = "{0}\n" + xAxisTitle + " : {2:G5}\n" + yAxisTitle + " : {4:G5}"
                        };

                        line = serieVy1;
                        int gaussIndex = gauss.SelectedIndex;

                        for (int i = 0; i < diamond.StepsDisp.Count; i++)
                        {
                            line.Points.Add(new DataPoint(diamond.StepsDisp[i].Time, diamond.StepsDisp[i].MNVForcesInBeams[indexToAddValues, gaussIndex].ShearForceVy));
                        }

                        lineByNodes.Add(etiquette - 1, line);
                        chart.Model.Series.Add(line);
                        break;
                    }

                case "Beam Shear Force Vz":
                    {
                        var etiquette = int.Parse(elem.Remove(0, 5));
                        var indexToAddValues = diamond.getElemFromEtiquette(diamond.Beams, etiquette);

                        var serieVz1 = new LineSeries
                        {
                            Title = "Beam " + etiquette,
                            MarkerType = MarkerType.Circle,
                            InterpolationAlgorithm = null,
                            CanTrackerInterpolatePoints = false,
                            TrackerFormatString = "{0}\n" + xAxisTitle + " : {2:G5}\n" + yAxisTitle + " : {4:G5}"
                        };

                        line = serieVz1;
                        int gaussIndex = gauss.SelectedIndex;

                        for (int i = 0; i < diamond.StepsDisp.Count; i++)
                        {
                            line.Points.Add(new DataPoint(diamond.StepsDisp[i].Time, diamond.StepsDisp[i].MNVForcesInBeams[indexToAddValues, gaussIndex].ShearForceVz));
                        }

                        lineByNodes.Add(etiquette - 1, line);
                        chart.Model.Series.Add(line);
                        break;
                    }

                case "Beam Radial Moment Mr2":
                    {
                        var etiquette = int.Parse(elem.Remove(0, 5));
                        var indexToAddValues = diamond.getElemFromEtiquette(diamond.Beams, etiquette);

                        var serieMr = new LineSeries
                        {
                            Title = "Beam " + etiquette,
                            MarkerType = MarkerType.Circle,
                            InterpolationAlgorithm = null,
                            CanTrackerInterpolatePoints = false,
                            TrackerFormatString = "{0}\n" + xAxisTitle + " : {2:G5}\n" + yAxisTitle + " : {4:G5}"
                        };

                        line = serieMr;
                        int gaussIndex = gauss.SelectedIndex;
                        for (int i = 0; i < diamond.StepsDisp.Count; i++)
                        {
                            line.Points.Add(new DataPoint(diamond.StepsDisp[i].Time, diamond.StepsDisp[i].MNVForcesInBeams[indexToAddValues, gaussIndex].RadialMomentMr2));
                        }


                        lineByNodes.Add(etiquette - 1, line);
                        chart.Model.Series.Add(line);
                        break;
                    }

                // Bending moments My and Mz and warping moment Mw follow the axial-force pattern
                // and differ only in the field read from each beam and Gauss point entry.
                case "Beam Bending Moment My":
                    {
                        var etiquette = int.Parse(elem.Remove(0, 5));
                        var indexToAddValues = diamond.getElemFromEtiquette(diamond.Beams, etiquette);

                        var serieMy = new LineSeries
                        {
                            Title = "Beam " + etiquette,
                            MarkerType = MarkerType.Circle,
                            InterpolationAlgorithm = null,
                            CanTrackerInterpolatePoints = false,
                            TrackerFormatString = "{0}\n" + xAxisTitle + " : {2:G5}\n" + yAxisTitle + " : {4:G5}"
                        };

                        line = serieMy;
                        int gaussIndex = gauss.SelectedIndex;

                        for (int i = 0; i < diamond.StepsDisp.Count; i++)
                        {
                            line.Points.Add(new DataPoint(diamond.StepsDisp[i].Time, diamond.StepsDisp[i].MNVForcesInBeams[indexToAddValues, gaussIndex].BendingMomentMy));
                        }

                        lineByNodes.Add(etiquette - 1, line);
                        chart.Model.Series.Add(line);
                        break;
                    }

                case "Beam Bending Moment Mz":
                    {
                        var etiquette = int.Parse(elem.Remove(0, 5));
                        var indexToAddValues = diamond.getElemFromEtiquette(diamond.Beams, etiquette);

                        var serieMz = new LineSeries
                        {
                            Title = "Beam " + etiquette,
                            MarkerType = MarkerType.Circle,
                            InterpolationAlgorithm = null,
                            CanTrackerInterpolatePoints = false,
                            TrackerFormatString = "{0}\n" + xAxisTitle + "" + " : {2:G5}\n" + yAxisTitle + " : {4:G5}"
                        };

                        line = serieMz;
                        int gaussIndex = gauss.SelectedIndex;

                        for (int i = 0; i < diamond.StepsDisp.Count; i++)
                        {
                            line.Points.Add(new DataPoint(diamond.StepsDisp[i].Time, diamond.StepsDisp[i].MNVForcesInBeams[indexToAddValues, gaussIndex].BendingMomentMz));
                        }

                        lineByNodes.Add(etiquette - 1, line);
                        chart.Model.Series.Add(line);
                        break;
                    }

                case "Beam Warping Moment Mw":
                    {
                        var etiquette = int.Parse(elem.Remove(0, 5));
                        var indexToAddValues = diamond.getElemFromEtiquette(diamond.Beams, etiquette);

                        var serieMw = new LineSeries
                        {
                            Title = "Beam " + etiquette,
                            MarkerType = MarkerType.Circle,
                            InterpolationAlgorithm = null,
                            CanTrackerInterpolatePoints = false,
                            TrackerFormatString = "{0}\n" + xAxisTitle + " : {2:G5}\n" + yAxisTitle + " : {4:G5}"
                        };

                        line = serieMw;
                        int gaussIndex = gauss.SelectedIndex;

                        for (int i = 0; i < diamond.StepsDisp.Count; i++)
                        {
                            line.Points.Add(new DataPoint(diamond.StepsDisp[i].Time, diamond.StepsDisp[i].MNVForcesInBeams[indexToAddValues, gaussIndex].WarpingMomentMw));
                        }

                        lineByNodes.Add(etiquette - 1, line);
                        chart.Model.Series.Add(line);
                        break;
                    }

                case "Truss Axial Force":
                    {
                        // "Truss " is 6 characters. Trusses store one axial force per element per
                        // step, indexed by array position.
                        var etiquette = int.Parse(elem.Remove(0, 6));
                        var indexToAddValues = diamond.getElemFromEtiquette(diamond.Trusses, etiquette);

                        var serieNa1 = new LineSeries
                        {
                            Title = "Truss " + etiquette,
                            MarkerType = MarkerType.Circle,
                            InterpolationAlgorithm = null,
                            CanTrackerInterpolatePoints = false,
                            TrackerFormatString = "{0}\n" + xAxisTitle + " : {2:G5}\n" + yAxisTitle + " : {4:G5}"
                        };

                        line = serieNa1;

                        for (int i = 0; i < diamond.StepsDisp.Count; i++)
                        {
                            line.Points.Add(new DataPoint(diamond.StepsDisp[i].Time, diamond.StepsDisp[i].NInTrusses[indexToAddValues]));
                        }

                        lineByNodes.Add(etiquette - 1, line);
                        chart.Model.Series.Add(line);
                        break;
                    }

                case "Spring Axial Force":
                    {
                        // "Spring " is 7 characters. This case reads SoilNx and the pressure case
                        // below reads PressNx, both indexed by the spring's array position.
                        var etiquette = int.Parse(elem.Remove(0, 7));
                        var indexToAddValues = diamond.getElemFromEtiquette(diamond.Springs, etiquette);

                        var serieNa1 = new LineSeries
                        {
                            Title = "Spring " + etiquette,
                            MarkerType = MarkerType.Circle,
                            InterpolationAlgorithm = null,
                            CanTrackerInterpolatePoints = false,
                            TrackerFormatString = "{0}\n" + xAxisTitle + " : {2:G5}\n" + yAxisTitle + " : {4:G5}"
                        };

                        line = serieNa1;

                        for (int i = 0; i < diamond.StepsDisp.Count; i++)
                        {
                            line.Points.Add(new DataPoint(diamond.StepsDisp[i].Time, diamond.StepsDisp[i].SoilNx[indexToAddValues]));
                        }

                        lineByNodes.Add(etiquette - 1, line);
                        chart.Model.Series.Add(line);
                        break;
                    }

                case "Spring Pressure":
                    {
                        var etiquette = int.Parse(elem.Remove(0, 7));
                        var indexToAddValues = diamond.getElemFromEtiquette(diamond.Springs, etiquette);

                        var serieNa1 = new LineSeries
                        {
                            Title = "Spring " + etiquette,
                            MarkerType = MarkerType.Circle,
                            InterpolationAlgorithm = null,
                            CanTrackerInterpolatePoints = false,
                            TrackerFormatString = "{0}\n" + xAxisTitle + " : {2:G5}\n" + yAxisTitle + " : {4:G5}"
                        };

                        line = serieNa1;

                        for (int i = 0; i < diamond.StepsDisp.Count; i++)
                        {
                            line.Points.Add(new DataPoint(diamond.StepsDisp[i].Time, diamond.StepsDisp[i].PressNx[indexToAddValues]));
                        }

                        lineByNodes.Add(etiquette - 1, line);
                        chart.Model.Series.Add(line);
                        break;
                    }

                case "Bending Force Mx":
                    {
                        // The selected surface index is the second index into the per-step shell
                        // force arrays, and the element position is the first.
                        var actualSurface = surface.SelectedIndex;
                        var etiquette = int.Parse(elem.Remove(0, 6));
                        var indexToAddValues = diamond.getElemFromEtiquette(diamond.Shells, etiquette);

                        var serieBmx = new LineSeries
                        {
                            Title = "Shell " + etiquette,
                            MarkerType = MarkerType.Circle,
                            InterpolationAlgorithm = null,
                            CanTrackerInterpolatePoints = false,
                            TrackerFormatString = "{0}\n" + xAxisTitle + " : {2:G5}\n" + yAxisTitle + " : {4:G5}"
                        };

                        line = serieBmx;

                        for (int i = 0; i < diamond.StepsDisp.Count; i++)
                        {
                            line.Points.Add(new DataPoint(diamond.StepsDisp[i].Time, diamond.StepsDisp[i].BendingForcesInShells[indexToAddValues, actualSurface].Mx));
                        }

                        lineByNodes.Add(etiquette - 1, line);
                        chart.Model.Series.Add(line);
                        break;
                    }

                case "Bending Force My":
                    {
                        var actualSurface = surface.SelectedIndex;
                        var etiquette = int.Parse(elem.Remove(0, 6));
                        var indexToAddValues = diamond.getElemFromEtiquette(diamond.Shells, etiquette);
                        var serieBmy = new LineSeries
                        {
                            Title = "Shell " + etiquette,
                            MarkerType = MarkerType.Circle,
                            InterpolationAlgorithm = null,
                            CanTrackerInterpolatePoints = false,
                            TrackerFormatString = "{0}\n" + xAxisTitle + " : {2:G5}\n" + yAxisTitle + " : {4:G5}"
                        };

                        line = serieBmy;

                        for (int i = 0; i < diamond.StepsDisp.Count; i++)
                        {
                            line.Points.Add(new DataPoint(diamond.StepsDisp[i].Time, diamond.StepsDisp[i].BendingForcesInShells[indexToAddValues, actualSurface].My));
                        }

                        lineByNodes.Add(etiquette - 1, line);
                        chart.Model.Series.Add(line);
                        break;
                    }

                case "Bending Force Mxy":
                    {
                        var actualSurface = surface.SelectedIndex;
                        var etiquette = int.Parse(elem.Remove(0, 6));
                        var indexToAddValues = diamond.getElemFromEtiquette(diamond.Shells, etiquette);

                        var serieBmx = new LineSeries
                        {
                            Title = "Shell " + etiquette,
                            MarkerType = MarkerType.Circle,
                            InterpolationAlgorithm = null,
                            CanTrackerInterpolatePoints = false,
                            TrackerFormatString = "{0}\n" + xAxisTitle + " : {2:G5}\n" + yAxisTitle + " : {4:G5}"
                        };

                        line = serieBmx;

                        for (int i = 0; i < diamond.StepsDisp.Count; i++)
                        {
                            line.Points.Add(new DataPoint(diamond.StepsDisp[i].Time, diamond.StepsDisp[i].BendingForcesInShells[indexToAddValues, actualSurface].Mxy));
                        }

                        lineByNodes.Add(etiquette - 1, line);
                        chart.Model.Series.Add(line);
                        break;
                    }

                case "Bending Force M1":
                    {
                        var actualSurface = surface.SelectedIndex;
                        var etiquette = int.Parse(elem.Remove(0, 6));
                        var indexToAddValues = diamond.getElemFromEtiquette(diamond.Shells, etiquette);

                        var serieBm1 = new LineSeries
                        {
                            Title = "Shell " + etiquette,
                            MarkerType = MarkerType.Circle,
                            InterpolationAlgorithm = null,
                            CanTrackerInterpolatePoints = false,
                            TrackerFormatString = "{0}\n" + xAxisTitle + " : {2:G5}\n" + yAxisTitle + " : {4:G5}"
                        };

                        line = serieBm1;

                        for (int i = 0; i < diamond.StepsDisp.Count; i++)
                        {
                            line.Points.Add(new DataPoint(diamond.StepsDisp[i].Time, diamond.StepsDisp[i].BendingForcesInShells[indexToAddValues, actualSurface].M1));
                        }

                        lineByNodes.Add(etiquette - 1, line);
                        chart.Model.Series.Add(line);
                        break;
                    }

                case "Bending Force M2":
                    {
                        var actualSurface = surface.SelectedIndex;
                        var etiquette = int.Parse(elem.Remove(0, 6));
                        var indexToAddValues = diamond.getElemFromEtiquette(diamond.Shells, etiquette);
                        var serieBm2 = new LineSeries
                        {
                            Title = "Shell " + etiquette,
                            MarkerType = MarkerType.Circle,
                            InterpolationAlgorithm = null,
                            CanTrackerInterpolatePoints = false,
                            TrackerFormatString = "{0}\n" + xAxisTitle + " : {2:G5}\n" + yAxisTitle + " : {4:G5}"
                        };

                        line = serieBm2;

                        for (int i = 0; i < diamond.StepsDisp.Count; i++)
                        {
                            line.Points.Add(new DataPoint(diamond.StepsDisp[i].Time, diamond.StepsDisp[i].BendingForcesInShells[indexToAddValues, actualSurface].M2));
                        }

                        lineByNodes.Add(etiquette - 1, line);
                        chart.Model.Series.Add(line);
                        break;
                    }

                // Membrane forces read MembraneForcesInShells with the same element and surface
                // indices as the bending forces.
                case "Membrane Force Nx":
                    {
                        var actualSurface = surface.SelectedIndex;
                        var etiquette = int.Parse(elem.Remove(0, 6));
                        var indexToAddValues = diamond.getElemFromEtiquette(diamond.Shells, etiquette);
                        var serieNx = new LineSeries
                        {
                            Title = "Shell " + etiquette,
                            MarkerType = MarkerType.Circle,
                            InterpolationAlgorithm = null,
                            CanTrackerInterpolatePoints = false,
                            TrackerFormatString = "{0}\n" + xAxisTitle + " : {2:G5}\n" + yAxisTitle + " : {4:G5}"
                        };

                        line = serieNx;

                        for (int i = 0; i < diamond.StepsDisp.Count; i++)
                        {
                            line.Points.Add(new DataPoint(diamond.StepsDisp[i].Time, diamond.StepsDisp[i].MembraneForcesInShells[indexToAddValues, actualSurface].Nx));
                        }

                        lineByNodes.Add(etiquette - 1, line);
                        chart.Model.Series.Add(line);
                        break;
                    }

                case "Membrane Force Ny":
                    {
                        var actualSurface = surface.SelectedIndex;
                        var etiquette = int.Parse(elem.Remove(0, 6));
                        var indexToAddValues = diamond.getElemFromEtiquette(diamond.Shells, etiquette);
                        var serieNy = new LineSeries
                        {
                            Title = "Shell " + etiquette,
                            MarkerType = MarkerType.Circle,
                            InterpolationAlgorithm = null,
                            CanTrackerInterpolatePoints = false,
                            TrackerFormatString = "{0}\n" + xAxisTitle + " : {2:G5}\n" + yAxisTitle + " : {4:G5}"
                        };

                        line = serieNy;

                        for (int i = 0; i < diamond.StepsDisp.Count; i++)
                        {
                            line.Points.Add(new DataPoint(diamond.StepsDisp[i].Time, diamond.StepsDisp[i].MembraneForcesInShells[indexToAddValues, actualSurface].Ny));
                        }

                        lineByNodes.Add(etiquette - 1, line);
                        chart.Model.Series.Add(line);
                        break;
                    }

                case "Membrane Force Nxy":
                    {
                        var actualSurface = surface.SelectedIndex;
                        var etiquette = int.Parse(elem.Remove(0, 6));
                        var indexToAddValues = diamond.getElemFromEtiquette(diamond.Shells, etiquette);

                        var serieNxy = new LineSeries
                        {
                            Title = "Shell " + etiquette,
                            MarkerType = MarkerType.Circle,
                            InterpolationAlgorithm = null,
                            CanTrackerInterpolatePoints = false,
                            TrackerFormatString = "{0}\n" + xAxisTitle + " : {2:G5}\n" + yAxisTitle + " : {4:G5}"
                        };

                        line = serieNxy;

                        for (int i = 0; i < diamond.StepsDisp.Count; i++)
                        {
                            line.Points.Add(new DataPoint(diamond.StepsDisp[i].Time, diamond.StepsDisp[i].MembraneForcesInShells[indexToAddValues, actualSurface].Nxy));
                        }

                        lineByNodes.Add(etiquette - 1, line);
                        chart.Model.Series.Add(line);
                        break;
                    }

                case "Membrane Force N1":
                    {
                        var actualSurface = surface.SelectedIndex;
                        var etiquette = int.Parse(elem.Remove(0, 6));
                        var indexToAddValues = diamond.getElemFromEtiquette(diamond.Shells, etiquette);
                        var serieN1 = new LineSeries
                        {
                            Title = "Shell " + etiquette,
                            MarkerType = MarkerType.Circle,
                            InterpolationAlgorithm = null,
                            CanTrackerInterpolatePoints = false,
                            TrackerFormatString = "{0}\n" + xAxisTitle + " : {2:G5}\n" + yAxisTitle + " : {4:G5}"
                        };

                        line = serieN1;

                        for (int i = 0; i < diamond.StepsDisp.Count; i++)
                        {
                            line.Points.Add(new DataPoint(diamond.StepsDisp[i].Time, diamond.StepsDisp[i].MembraneForcesInShells[indexToAddValues, actualSurface].N1));
                        }

                        lineByNodes.Add(etiquette - 1, line);
                        chart.Model.Series.Add(line);
                        break;
                    }

                case "Membrane Force N2":
                    {
                        var actualSurface = surface.SelectedIndex;
                        var etiquette = int.Parse(elem.Remove(0, 6));
                        var indexToAddValues = diamond.getElemFromEtiquette(diamond.Shells, etiquette);
                        var serieN2 = new LineSeries
                        {
                            Title = "Shell " + etiquette,
                            MarkerType = MarkerType.Circle,
                            InterpolationAlgorithm = null,
                            CanTrackerInterpolatePoints = false,
                            TrackerFormatString = "{0}\n" + xAxisTitle + " : {2:G5}\n" + yAxisTitle + " : {4:G5}"
                        };

                        line = serieN2;

                        for (int i = 0; i < diamond.StepsDisp.Count; i++)
                        {
                            line.Points.Add(new DataPoint(diamond.StepsDisp[i].Time, diamond.StepsDisp[i].MembraneForcesInShells[indexToAddValues, actualSurface].N2));
                        }

                        lineByNodes.Add(etiquette - 1, line);
                        chart.Model.Series.Add(line);
                        break;
                    }

                case "Reactions":
                    {
                        var elemId = int.Parse(elem.Remove(0, 5));
                        var serieRea = new LineSeries
                        {
                            Title = "Node " + elemId,
                            MarkerType = MarkerType.Circle,
                            InterpolationAlgorithm = null,
                            CanTrackerInterpolatePoints = false,
                            TrackerFormatString = "{0}\n" + xAxisTitle + " : {2:G5}\n" + yAxisTitle + " : {4:G5}"
                        };
                        line = serieRea;

                        // Reactions are looked up for each step by zero-based node index, each
                        // entry holding one value per DOF; DOF n reads element n - 1.
                        var currentDof = dof.SelectedIndex + 1;

                        for (int i = 0; i < diamond.StepsDisp.Count; i++)
                        {
                            // A single step without an entry for the node fails the whole series,
                            // and so does a list shorter than the selected DOF, such as 3 values
                            // with DOF 4.
                            if (!diamond.StepsDisp[i].ReactionsFromNode.ContainsKey(elemId - 1))
                            {
                                error = "Node " + elemId + " does not have Reaction data";
                                return false;
                            }
                            if (diamond.StepsDisp[i].ReactionsFromNode[elemId - 1].Count < currentDof)
                            {
                                error = "Node " + elemId + " does not have data for DOF " + currentDof;
                                return false;
                            }
                            line.Points.Add(new DataPoint(diamond.StepsDisp[i].Time, diamond.StepsDisp[i].ReactionsFromNode[elemId - 1][currentDof - 1]));
                        }

                        lineByNodes.Add(elemId - 1, line);
                        chart.Model.Series.Add(line);
                        break;
                    }

                case "Beam Stresses":
                    {
                        var etiquette = int.Parse(elem.Remove(0, 5));
                        var serieTen = new LineSeries
                        {
                            Title = "Beam " + etiquette,
                            MarkerType = MarkerType.Circle,
                            InterpolationAlgorithm = null,
                            CanTrackerInterpolatePoints = false,
                            TrackerFormatString = "{0}\n" + xAxisTitle + " : {2:G5}\n" + yAxisTitle + " : {4:G5}"
                        };

                        line = serieTen;
                        int gaussIndex = gauss.SelectedIndex;
                        int gaussAct = gaussIndex + 1;
                        int fiberIndex = fibers.SelectedIndex;
                        int fiberAct = fiberIndex + 1;

                        // Stress values are grouped first by the beam's section, then by a key of
                        // one-based array position and one-based Gauss point, each key holding one
                        // value per fiber. For example, the beam at array index 4 with Gauss point
                        // 2 and fiber 3 reads key (5, 2) and list element 2.
                        var indexOfBeamEtiquette = diamond.getElemFromEtiquette(diamond.Beams, etiquette);
                        var section = diamond.Beams[indexOfBeamEtiquette].Section;

                        for (int i = 0; i < diamond.StepsDisp.Count; i++)
                        {
                            var timeValue = diamond.StepsDisp[i].Time;
                            // All three checks must pass at every step. A missing section, a
                            // missing (beam, Gauss point) key or too few fibers ends the build
                            // with a message naming what is missing.
                            if(!diamond.StepsDisp[i].stressesInBeamSections.ValuesInBeamsPerSection.ContainsKey(section))
                            {
                                error = "Beam " + etiquette + " does not have data for the stresses in the gauss point " + gaussAct;
                                return false;
                            }
                            if(!diamond.StepsDisp[i].stressesInBeamSections.ValuesInBeamsPerSection[section].ValuesInFibers.ContainsKey(Tuple.Create(indexOfBeamEtiquette + 1, gaussAct)))
                            {
                                error = "Beam " + etiquette + " does not have data for the stresses in the gauss point " + gaussAct;
                                return false;
                            }
                            if(diamond.StepsDisp[i].stressesInBeamSections.ValuesInBeamsPerSection[section].ValuesInFibers[Tuple.Create(indexOfBeamEtiquette + 1, gaussAct)].Count < fiberAct)
                            {
                                error = "Beam " + etiquette + " does not have data for the fiber " + fiberAct + " in the gauss point " + gaussAct;
                                return false;
                            }
                            // fiberIndex is the zero-based position in that list; the Count test
                            // above guarantees the element exists.
                            var valueToPlot = diamond.StepsDisp[i].stressesInBeamSections.ValuesInBeamsPerSection[section].ValuesInFibers[Tuple.Create(indexOfBeamEtiquette + 1, gaussAct)][fiberIndex];
                            line.Points.Add(new DataPoint(timeValue,valueToPlot));
                        }

                        lineByNodes.Add(etiquette - 1, line);
                        chart.Model.Series.Add(line);
                        break;
                    }
                case "Beam Strains":
                    {
                        var etiquette = int.Parse(elem.Remove(0, 5));
                        var serieEps = new LineSeries
                        {
                            Title = "Beam " + etiquette,
                            MarkerType = MarkerType.Circle,
                            InterpolationAlgorithm = null,
                            CanTrackerInterpolatePoints = false,
                            TrackerFormatString = "{0}\n" + xAxisTitle + " : {2:G5}\n" + yAxisTitle + " : {4:G5}"
                        };

                        line = serieEps;
                        int gaussIndex = gauss.SelectedIndex;
                        int gaussAct = gaussIndex + 1;
                        int fiberIndex = fibers.SelectedIndex;
                        int fiberAct = fiberIndex + 1;

                        // Strains use the same section, (beam, Gauss point) and fiber lookup as
                        // stresses, in the strain collection.
                        var indexOfBeamEtiquette = diamond.getElemFromEtiquette(diamond.Beams, etiquette);
                        var section = diamond.Beams[indexOfBeamEtiquette].Section;

                        for (int i = 0; i < diamond.StepsDisp.Count; i++)
                        {
                            var timeValue = diamond.StepsDisp[i].Time;
                            if (!diamond.StepsDisp[i].strainsInBeamSections.ValuesInBeamsPerSection.ContainsKey(section))
                            {
                                error = "Beam " + etiquette + " does not have data for the strains in the gauss point " + gaussAct;
                                return false;
                            }
                            if (!diamond.StepsDisp[i].strainsInBeamSections.ValuesInBeamsPerSection[section].ValuesInFibers.ContainsKey(Tuple.Create(indexOfBeamEtiquette + 1, gaussAct)))
                            {
                                error = "Beam " + etiquette + " does not have data for the strains in the gauss point " + gaussAct;
                                return false;
                            }
                            if (diamond.StepsDisp[i].strainsInBeamSections.ValuesInBeamsPerSection[section].ValuesInFibers[Tuple.Create(indexOfBeamEtiquette + 1, gaussAct)].Count < fiberAct)
                            {
                                error = "Beam " + etiquette + " does not have data for the fiber " + fiberAct + " in the gauss point " + gaussAct;
                                return false;
                            }
                            var valueToPlot = diamond.StepsDisp[i].strainsInBeamSections.ValuesInBeamsPerSection[section].ValuesInFibers[Tuple.Create(indexOfBeamEtiquette + 1, gaussAct)][fiberIndex];
                            line.Points.Add(new DataPoint(timeValue, valueToPlot));
                        }

                        lineByNodes.Add(etiquette - 1, line);
                        chart.Model.Series.Add(line);
                        break;
                    }
                case "Beam Tangent Modulus":
                    {
                        var etiquette = int.Parse(elem.Remove(0, 5));
                        var serieEm = new LineSeries
                        {
                            Title = "Beam " + etiquette,
                            MarkerType = MarkerType.Circle,
                            InterpolationAlgorithm = null,
                            CanTrackerInterpolatePoints = false,
                            TrackerFormatString = "{0}\n" + xAxisTitle + " : {2:G5}\n" + yAxisTitle + " : {4:G5}"
                        };

                        line = serieEm;
                        int gaussIndex = gauss.SelectedIndex;
                        int gaussAct = gaussIndex + 1;
                        int fiberIndex = fibers.SelectedIndex;
                        int fiberAct = fiberIndex + 1;

                        // Tangent modulus uses the same three-level lookup in the modulus
                        // collection.
                        var indexOfBeamEtiquette = diamond.getElemFromEtiquette(diamond.Beams, etiquette);
                        var section = diamond.Beams[indexOfBeamEtiquette].Section;

                        for (int i = 0; i < diamond.StepsDisp.Count; i++)
                        {
                            var timeValue = diamond.StepsDisp[i].Time;
                            if (!diamond.StepsDisp[i].modulusInBeamSections.ValuesInBeamsPerSection.ContainsKey(section))
                            {
                                error = "Beam " + etiquette + " does not have data for the tangent modulus in the gauss point " + gaussAct;
                                return false;
                            }
                            if (!diamond.StepsDisp[i].modulusInBeamSections.ValuesInBeamsPerSection[section].ValuesInFibers.ContainsKey(Tuple.Create(indexOfBeamEtiquette + 1, gaussAct)))
                            {
                                error = "Beam " + etiquette + " does not have data for the tangent modulus in the gauss point " + gaussAct;
                                return false;
                            }
                            if (diamond.StepsDisp[i].modulusInBeamSections.ValuesInBeamsPerSection[section].ValuesInFibers[Tuple.Create(indexOfBeamEtiquette + 1, gaussAct)].Count < fiberAct)
                            {
                                error = "Beam " + etiquette + " does not have data for the fiber " + fiberAct + " in the gauss point " + gaussAct;
                                return false;
                            }
                            var valueToPlot = diamond.StepsDisp[i].modulusInBeamSections.ValuesInBeamsPerSection[section].ValuesInFibers[Tuple.Create(indexOfBeamEtiquette + 1, gaussAct)][fiberIndex];
                            line.Points.Add(new DataPoint(timeValue, valueToPlot));
                        }

                        lineByNodes.Add(etiquette - 1, line);
                        chart.Model.Series.Add(line);
                        break;
                    }
                // A data type without a case closes the window without building a series.
                default:
                    Close();
                    break;
            }

            
            // Reached only when no early return fired, so error is null on success.
            error = errorTxt;
            return worked;
        }

        /// <summary>
        /// Sorts both lists by the number after the first space, so "Node 10" comes after "Node 9"
        /// rather than before it as in text order, then refills both list boxes. The sorted added
        /// list becomes the remembered list of the current type. It is a new List, so later changes
        /// to the list box do not alter it.
        /// </summary>
        private void SortLists()
        {
            List<string> selectedElemsAdded = new List<string>(added.Items.Count);
            selectedElemsAdded.AddRange(added.Items.Cast<string>());

            List<string> selectedElemsNotAdded = new List<string>(notAdded.Items.Count);
            selectedElemsNotAdded.AddRange(notAdded.Items.Cast<string>());

            Comparison<string> compareElems = delegate (string s1, string s2)
            {
                //get position where number begin
                int beginIndex = s1.IndexOf(" ");

                // All entries share one prefix, so the space position found in s1 also fits s2.
                // The cut keeps the space, which int.Parse accepts as leading white space: "Node
                // 12".Remove(0, 4) is " 12".
                return int.Parse(s1.Remove(0, beginIndex)).CompareTo(int.Parse(s2.Remove(0, beginIndex)));
            };
            selectedElemsNotAdded.Sort(compareElems);
            selectedElemsAdded.Sort(delegate (string s1, string s2)
            {
                //get position where number begin
                int beginIndex = s1.IndexOf(" ");

                return int.Parse(s1.Remove(0, beginIndex)).CompareTo(int.Parse(s2.Remove(0, beginIndex)));
            });

            // Clearing also drops the highlighted selection in both boxes.
            added.Items.Clear();
            notAdded.Items.Clear();

            foreach (var elem in selectedElemsAdded)
                added.Items.Add(elem);

            foreach (var elem in selectedElemsNotAdded)
                notAdded.Items.Add(elem);

            switch (currentType)
            {
                case TypeActive.Nodes:
                    nodesPreviouslyAdded = selectedElemsAdded;
                    break;
                case TypeActive.Beams:
                    beamsPreviouslyAdded = selectedElemsAdded;
                    break;
                case TypeActive.Springs:
                    springsPreviouslyAdded = selectedElemsAdded;
                    break;
                case TypeActive.Trusses:
                    trussesPreviouslyAdded = selectedElemsAdded;
                    break;
                case TypeActive.Shells:
                    shellsPreviouslyAdded = selectedElemsAdded;
                    break;
            }
        }

        /// <summary>
        /// Copies all plotted series to the clipboard as tab-separated text. The text is a title
        /// line, a header row with the x caption and one column per series in key order, then one
        /// row per distinct x value across all series in ascending order. A series without a point
        /// at that exact x gets an empty cell: Node 1 at times 0 and 1 with Node 2 at 0 and 2 gives
        /// rows 0, 1 and 2, with Node 2 blank at 1 and Node 1 blank at 2. Nothing happens when no
        /// series is plotted.
        /// </summary>
        private void CopyDataFromChart()
        {
            int elementCount = lineByNodes.Count;

            if (elementCount > 0)
            {
                // A wait message is shown and the window is disabled while the text is built,
                // since every row scans every series.
                WaitManager waitManager = new WaitManager();
                waitManager.ShowMessage("Copying data from chart");

                //block main window
                this.IsEnabled = false;

                //table header
                String textToCopy = chart.Model.Title + "\n";

                //getting all points
                SortedSet<Double> xValues = new SortedSet<double>();
                // The sorted set merges equal times from different series into a single row.
                foreach (LineSeries line in lineByNodes.Values)
                {
                    foreach (DataPoint point in line.Points)
                        xValues.Add(point.X);
                }

                //table header
                var elemsType = elementsGroupBox.Header as String;
                // Column names drop the last letter of the list caption and append the one-based
                // key without a space: caption "Nodes" with key 11 gives "Node12".
                elemsType = elemsType.Remove(elemsType.Length - 1);
                textToCopy += xAxisTitle;
                foreach (int key in lineByNodes.Keys)
                    textToCopy += "\t" + elemsType + (key + 1);
                textToCopy += "\n";

                //write values for each point
                foreach (Double x in xValues)
                {
                    // Numbers are written with the current culture's default formatting.
                    textToCopy += (x).ToString();
                    foreach (KeyValuePair<int, LineSeries> keyValue in lineByNodes)
                    {
                        var nodePoints = keyValue.Value.Points;
                        // Matching uses exact equality, and only the first point of a series with
                        // that x is written.
                        bool wroteY = false;
                        foreach (DataPoint point in nodePoints.ToList())
                        {
                            if (point.X == x)
                            {
                                wroteY = true;
                                textToCopy += "\t" + (point.Y);
                                break;
                            }
                        }
                        // An empty cell keeps the columns aligned with the header.
                        if (!wroteY)
                            textToCopy += "\t";
                    }

                    textToCopy += "\n";
                }

                // Replaces the clipboard contents; the window is enabled again afterwards.
                Clipboard.SetText(textToCopy);
                waitManager.EndWaiting();
                this.IsEnabled = true;
            }
        }

        /// <summary>
        /// Each populateWith method empties the chart, the series map and both lists. It sets the
        /// list caption that CopyDataFromChart turns into column names, and sets currentType before
        /// addPreviousActiveElems or SortLists read it. Every entry starts as not added. Nodes are
        /// numbered 1 to ListNodes.Count by position.
        /// </summary>
        private void populateWithNodes()
        {
            chart.Model.Series.Clear();
            lineByNodes.Clear();
            chart.InvalidatePlot(true);

            elementsGroupBox.Header = "Nodes";
            currentType = TypeActive.Nodes;

            notAdded.Items.Clear();
            added.Items.Clear();
            for (int i = 0; i < diamond.ListNodes.Count; i++)
                notAdded.Items.Add("Node " + (i + 1));
        }
        /// <summary>
        /// Beams are listed by etiquette in array order; the sort in SortLists later puts them in
        /// numeric order.
        /// </summary>
        private void populateWithBeams()
        {
            chart.Model.Series.Clear();
            lineByNodes.Clear();
            chart.InvalidatePlot(true);

            elementsGroupBox.Header = "Beams";
            currentType = TypeActive.Beams;

            notAdded.Items.Clear();
            added.Items.Clear();
            for (int i = 0; i < diamond.Beams.Length; i++)
                notAdded.Items.Add("Beam " + diamond.Beams[i].Etiquette);
        }

        /// <summary>
        /// One spring list serves both spring data types.
        /// </summary>
        private void populateWithSprings()
        {
            chart.Model.Series.Clear();
            lineByNodes.Clear();
            chart.InvalidatePlot(true);

            elementsGroupBox.Header = "Springs";
            currentType = TypeActive.Springs;

            notAdded.Items.Clear();
            added.Items.Clear();
            for (int i = 0; i < diamond.Springs.Length; i++)
                notAdded.Items.Add("Spring " + diamond.Springs[i].Etiquette);
        }
        /// <summary>
        /// Truss entries use the "Truss " prefix, whose 6 characters WorkWithThisElement strips.
        /// </summary>
        private void populateWithTrusses()
        {
            chart.Model.Series.Clear();
            lineByNodes.Clear();
            chart.InvalidatePlot(true);

            elementsGroupBox.Header = "Trusses";
            currentType = TypeActive.Trusses;

            notAdded.Items.Clear();
            added.Items.Clear();
            for (int i = 0; i < diamond.Trusses.Length; i++)
                notAdded.Items.Add("Truss " + diamond.Trusses[i].Etiquette);
        }

        /// <summary>
        /// One shell list serves all ten shell quantities and every surface; the surface handler
        /// calls this before adding remembered shells back.
        /// </summary>
        private void populateWithShells()
        {
            chart.Model.Series.Clear();
            lineByNodes.Clear();
            chart.InvalidatePlot(true);

            elementsGroupBox.Header = "Shells";
            currentType = TypeActive.Shells;

            notAdded.Items.Clear();
            added.Items.Clear();
            for (int i = 0; i < diamond.Shells.Length; i++)
                notAdded.Items.Add("Shell " + diamond.Shells[i].Etiquette);
        }

        private void populateWithSolids()
        {

        }

        
    }
}
