/*
 * Builds the main window's side legends (materials, frontiers, beam relaxations, result diagrams)
 * and the hover inspector that shows what lies under the pointer. Each Add/Update method first
 * clears or detaches its own panel and then rebuilds it from element counts, toggle states and
 * color palettes, so it can be called again after a toggle changes without leaving old rows
 * behind. Palette lookups follow one rule: an index past the end of a palette reuses its last
 * color. CreateNewMainWindow and AddNewWindow keep each open window's Window menu listing the
 * windows in Session.Windows. ShowSpy takes a mouse event, hit-tests the 3D viewport and fills a
 * tooltip with node, element and result panels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Diamond;
using Diamond.Common;
using Diamond.Library;
using HelixToolkit.Wpf;
using Xceed.Wpf.Toolkit;

namespace Diamond
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Rebuilds the materials legend with one block per element kind, each shown only when the
        /// model has that kind and its menu toggle is on. When GeomOrMatProperties is true a kind
        /// gets one swatch row per section type or material. Otherwise it gets a single generic row
        /// colored with the palette's first entry, so each palette used here needs at least one
        /// color.
        /// </summary>
        public void AddLegendMaterials()
        {
            // Pour chaque propriété de poutre existante dans la structure
            RemoveLegendMaterials();
            if (NbBeams > 0 && ElementsButtonMenuBeams.IsChecked)
            {
                LegendMaterials.Children.Add(new TextBlock() { Text = "BEAMS :", FontWeight = FontWeights.Bold });
                if (GeomOrMatProperties)
                {
                    for (int i = 0; i < NbBeamSectionType; i++)
                    {
                        Color col;
                        // When debugType is "COLSECTYPE" or "ALL" the colors come from
                        // ColorBeamProps instead of ColorBeam. Past the end of the palette the
                        // last color is reused: with 5 section types and 3 colors, types 3 and 4
                        // both take index 2.
                        if (debugType == "COLSECTYPE" || debugType == "ALL")
                        {
                            if (i < ColorBeamProps.Count())
                                col = ColorBeamProps[i];
                            else
                                col = ColorBeamProps[ColorBeamProps.Count() - 1];
                        }
                        else
                        {
                            if (i < ColorBeam.Count())
                                col = ColorBeam[i];
                            else
                                col = ColorBeam[ColorBeam.Count() - 1];
                        }
                        // Each row is a WrapPanel holding an 80 by 20 black-outlined swatch
                        // followed by the section type name at the same index, so
                        // BeamSectionTypeNames must hold at least NbBeamSectionType entries.
                        WrapPanel wr = new WrapPanel();
                        wr.Children.Add(new System.Windows.Shapes.Rectangle() { Width = 80, Height = 20, Fill = new SolidColorBrush(col), Stroke = Brushes.Black });
                        wr.Children.Add(new TextBlock() { Text = " " + BeamSectionTypeNames[i] });
                        LegendMaterials.Children.Add(wr);
                    }
                }
                else
                {
                    // Without per-section coloring a single "Beam Element" row uses ColorBeam[0],
                    // whatever debugType is.
                    WrapPanel wr = new WrapPanel();
                    wr.Children.Add(new System.Windows.Shapes.Rectangle() { Width = 80, Height = 20, Fill = new SolidColorBrush(ColorBeam[0]), Stroke = Brushes.Black });
                    wr.Children.Add(new TextBlock() { Text = " Beam Element" });
                    LegendMaterials.Children.Add(wr);
                }
            }
            if (NbShells > 0 && ElementsButtonMenuShells.IsChecked)
            {
                LegendMaterials.Children.Add(new TextBlock() { Text = "SHELLS :", FontWeight = FontWeights.Bold });
                if (GeomOrMatProperties)
                {
                    for (int i = 0; i < NbShellSectionType; i++)
                    {
                        Color col;
                        // Same palette choice and last-color fallback as for beams, using the
                        // shell palettes and ShellSectionTypeNames.
                        if (debugType == "COLSECTYPE" || debugType == "ALL")
                        {
                            if (i < ColorShellProps.Count())
                                col = ColorShellProps[i];
                            else
                                col = ColorShellProps[ColorShellProps.Count() - 1];
                        }
                        else
                        {
                            if (i < ColorShell.Count())
                                col = ColorShell[i];
                            else
                                col = ColorShell[ColorShell.Count() - 1];

                        }
                        WrapPanel wr = new WrapPanel();
                        wr.Children.Add(new System.Windows.Shapes.Rectangle() { Width = 80, Height = 20, Fill = new SolidColorBrush(col), Stroke = Brushes.Black });
                        wr.Children.Add(new TextBlock() { Text = " " + ShellSectionTypeNames[i] });
                        LegendMaterials.Children.Add(wr);
                    }
                }
                else
                {
                    WrapPanel wr = new WrapPanel();
                    wr.Children.Add(new System.Windows.Shapes.Rectangle() { Width = 80, Height = 20, Fill = new SolidColorBrush(ColorShell[0]), Stroke = Brushes.Black });
                    wr.Children.Add(new TextBlock() { Text = " Shell Element" });
                    LegendMaterials.Children.Add(wr);
                }
            }
            // Springs have no section breakdown: they always get one row colored with
            // SpringElemColor, whatever GeomOrMatProperties is.
            if (NbSprings > 0 && ElementsButtonMenuSprings.IsChecked)
            {
                LegendMaterials.Children.Add(new TextBlock() { Text = "SPRINGS :", FontWeight = FontWeights.Bold });
                WrapPanel wr = new WrapPanel();
                wr.Children.Add(new System.Windows.Shapes.Rectangle() { Width = 80, Height = 20, Fill = new SolidColorBrush(SpringElemColor), Stroke = Brushes.Black });
                wr.Children.Add(new TextBlock() { Text = " Spring Element" });
                LegendMaterials.Children.Add(wr);
            }
            if (NbTrusses > 0 && ElementsButtonMenuTrusses.IsChecked)
            {
                LegendMaterials.Children.Add(new TextBlock() { Text = "TRUSSES :", FontWeight = FontWeights.Bold });
                if (GeomOrMatProperties)
                {
                    for (int i = 0; i < NbTrussSectionType; i++)
                    {
                        Color col;
                        // Same palette choice as for beams and shells, using the truss palettes
                        // and TrussSectionTypeNames.
                        if (debugType == "COLSECTYPE" || debugType == "ALL")
                        {
                            if (i < ColorTrussProps.Count())
                                col = ColorTrussProps[i];
                            else
                                col = ColorTrussProps[ColorTrussProps.Count() - 1];
                        }
                        else
                        {
                            if (i < ColorTruss.Count())
                                col = ColorTruss[i];
                            else
                                col = ColorTruss[ColorTruss.Count() - 1];

                        }
                        WrapPanel wr = new WrapPanel();
                        wr.Children.Add(new System.Windows.Shapes.Rectangle() { Width = 80, Height = 20, Fill = new SolidColorBrush(col), Stroke = Brushes.Black });
                        wr.Children.Add(new TextBlock() { Text = " " + TrussSectionTypeNames[i] });
                        LegendMaterials.Children.Add(wr);
                    }
                }
                else
                {
                    WrapPanel wr = new WrapPanel();
                    wr.Children.Add(new System.Windows.Shapes.Rectangle() { Width = 80, Height = 20, Fill = new SolidColorBrush(ColorTruss[0]), Stroke = Brushes.Black });
                    wr.Children.Add(new TextBlock() { Text = " Truss Element" });
                    LegendMaterials.Children.Add(wr);
                }
            }
            // Solids are listed when either the elements menu entry or the SolidsButton toggle is
            // on; a null IsChecked on the button counts as off.
            if (NbSolids > 0 && (ElementsButtonMenuSolids.IsChecked || (SolidsButton.IsChecked.HasValue && SolidsButton.IsChecked.Value)))
            {
                LegendMaterials.Children.Add(new TextBlock() { Text = "SOLIDS :", FontWeight = FontWeights.Bold });
                if (GeomOrMatProperties)
                {
                    // Rows here follow the material list (NbMaterials and Materials) rather than
                    // section types, and there is no debugType switch: ColorSolid is always used,
                    // again falling back to its last color.
                    for (int i = 0; i < NbMaterials; i++)
                    {
                        Color col;
                        if (i < ColorSolid.Count())
                            col = ColorSolid[i];
                        else
                            col = ColorSolid[ColorSolid.Count() - 1];
                        WrapPanel wr = new WrapPanel();
                        wr.Children.Add(new System.Windows.Shapes.Rectangle() { Width = 80, Height = 20, Fill = new SolidColorBrush(col), Stroke = Brushes.Black });
                        wr.Children.Add(new TextBlock() { Text = " " + Materials[i] });
                        LegendMaterials.Children.Add(wr);
                    }
                }
                else
                {
                    WrapPanel wr = new WrapPanel();
                    wr.Children.Add(new System.Windows.Shapes.Rectangle() { Width = 80, Height = 20, Fill = new SolidColorBrush(ColorSolid[0]), Stroke = Brushes.Black });
                    wr.Children.Add(new TextBlock() { Text = " Solid Element" });
                    LegendMaterials.Children.Add(wr);
                }
            }
        }
        /// <summary>
        /// Empties the materials legend; AddLegendMaterials calls it first so repeated calls never
        /// stack rows.
        /// </summary>
        public void RemoveLegendMaterials()
        {
            LegendMaterials.Children.Clear();
        }
        /// <summary>
        /// Rebuilds the frontiers legend, only for models that have solids and at least one
        /// frontier, and only while FrontiersButton is checked. Each frontier gets a numbered
        /// swatch followed by its name from ListFrontiers, colored from ColorFrontiers with the
        /// last-color fallback.
        /// </summary>
        public void AddLegendFrontiers()
        {
            RemoveLegendFrontiers();
            if (NbSolids > 0 && ListFrontiers.Count > 0 && FrontiersButton.IsChecked == true)
            {
                LegendFrontiers.Children.Add(new TextBlock() { Text = "FRONTIERS :", FontWeight = FontWeights.Bold });
                int count = ListFrontiers.Count;
                for (int i = 0; i < count; i++)
                {
                    Color col;
                    if (i < ColorFrontiers.Count())
                        col = ColorFrontiers[i];
                    else
                        col = ColorFrontiers[ColorFrontiers.Count() - 1];
                    WrapPanel wr = new WrapPanel();
                    double w = 80;
                    double h = 20;
                    // Both a line and a rectangle are built for every row, but only one of them
                    // goes into the canvas below, chosen by NDim.
                    System.Windows.Shapes.Line l = new System.Windows.Shapes.Line();
                    l.Width = w;
                    l.Height = h;
                    l.Fill = new SolidColorBrush(col);
                    l.Stroke = new SolidColorBrush(col);
                    l.StrokeThickness = 2;
                    l.X1 = 0;
                    l.X2 = w;
                    l.Y1 = h / 2 - l.StrokeThickness / 2;
                    l.Y2 = l.Y1;
                    System.Windows.Shapes.Rectangle r = new System.Windows.Shapes.Rectangle();
                    r.Width = w;
                    r.Height = h;
                    r.Fill = new SolidColorBrush(col);
                    r.Stroke = Brushes.Black;
                    TextBlock t = new TextBlock();
                    t.Width = w;
                    t.Height = h;
                    // Frontier numbers are 1-based: the first entry of ListFrontiers is labelled
                    // 1.
                    t.Text = (i + 1).ToString();
                    t.TextAlignment = TextAlignment.Center;
                    t.VerticalAlignment = VerticalAlignment.Center;
                    t.TextWrapping = TextWrapping.Wrap;
                    Canvas c = new Canvas();
                    c.Width = w;
                    c.Height = h;
                    // NDim == 3 selects the filled rectangle; any other value selects the line.
                    // The swatch is added before the text block so the number is drawn on top of
                    // it.
                    if (NDim == 3)
                        c.Children.Add(r);
                    else
                        c.Children.Add(l);
                    c.Children.Add(t);
                    wr.Children.Add(c);
                    wr.Children.Add(new TextBlock() { Text = " " + ListFrontiers[i] });
                    LegendFrontiers.Children.Add(wr);
                }
            }
        }
        public void RemoveLegendFrontiers()
        {
            LegendFrontiers.Children.Clear();
        }
        /// <summary>
        /// Rebuilds the relaxations legend when beams exist and RelaxButton is checked, with one
        /// row per entry of ListOfBeamRelaxTypes colored from ColorRelax with the same last-color
        /// fallback.
        /// </summary>
        public void AddLegendRelaxations()
        {
            RemoveLegendRelaxations();
            if (NbBeams > 0 && RelaxButton.IsChecked == true)
            {
                LegendRelaxations.Children.Add(new TextBlock() { Text = "RELAXATIONS (DOFs):", FontWeight = FontWeights.Bold });
                int count = ListOfBeamRelaxTypes.Count();
                for (int i = 0; i < count; i++)
                {
                    Color col;
                    if (i < ColorRelax.Count())
                        col = ColorRelax[i];
                    else
                        col = ColorRelax[ColorRelax.Count() - 1];
                    WrapPanel wr = new WrapPanel();
                    // A 5-unit top margin separates the two-line rows; the swatch here is 40 wide,
                    // half the width used in the other legends.
                    wr.Margin = new Thickness(0, 5, 0, 0);
                    wr.Children.Add(new System.Windows.Shapes.Rectangle() { Width = 40, Height = 20, Fill = new SolidColorBrush(col), Stroke = Brushes.Black });
                    WrapPanel wr2 = new WrapPanel();
                    wr2.Orientation = Orientation.Vertical;
                    // Two stacked lines show the DOFs of rel1 and rel2 of the relaxation type,
                    // each formatted by PrintDOFs for the current NDim.
                    wr2.Children.Add(new TextBlock() { Text = " " + ListOfBeamRelaxTypes[i].rel1.PrintDOFs(NDim) });
                    wr2.Children.Add(new TextBlock() { Text = " " + ListOfBeamRelaxTypes[i].rel2.PrintDOFs(NDim) });
                    wr.Children.Add(wr2);
                    LegendRelaxations.Children.Add(wr);
                }
            }
        }
        public void RemoveLegendRelaxations()
        {
            LegendRelaxations.Children.Clear();
        }
        /// <summary>
        /// Refills the given panel with the prebuilt diagram legend panels in a fixed order: axial
        /// force, bending moment, axial stiffness, bending stiffness, shear force. A panel is added
        /// only when one of its menu entries is checked and RbDiagsNMV is checked, so with
        /// RbDiagsNMV off the panel ends up empty. Only the panel's children change; the reference
        /// itself is not reassigned.
        /// </summary>
        public void UpdateForceDiagramsLegends(ref StackPanel _spForcesInBeams)
        {
            _spForcesInBeams.Children.Clear();
            if ((AxialForceNxButtonMenu.IsChecked || TrussAxialForceNxButtonMenu.IsChecked) && RbDiagsNMV.IsChecked == true)
            {
                _spForcesInBeams.Children.Add(_panAxialForce);
            }
            if ((BendingMomentMyButtonMenu.IsChecked || BendingMomentMzButtonMenu.IsChecked || BendingMomentMwButtonMenu.IsChecked) && RbDiagsNMV.IsChecked == true)
            {
                _spForcesInBeams.Children.Add(_panBendingMom);
            }
            if (AxialStiffnessButtonMenu.IsChecked && RbDiagsNMV.IsChecked == true)
            {
                _spForcesInBeams.Children.Add(_panAxialStiffness);
            }
            if ((BendingStiffnessButtonMenu.IsChecked || BendingStiffnessYButtonMenu.IsChecked || BendingStiffnessZButtonMenu.IsChecked) && RbDiagsNMV.IsChecked == true)
            {
                _spForcesInBeams.Children.Add(_panBendingStiffness);
            }
            if ((ShearForceVyButtonMenu.IsChecked || ShearForceVzButtonMenu.IsChecked) && RbDiagsNMV.IsChecked == true)
            {
                _spForcesInBeams.Children.Add(_panShearForce);
            }
            // The panel is attached to LegendResults at most once, and only when it has content; a
            // panel that was already attached and is now empty stays in place.
            if (!LegendResults.Children.Contains(_spForcesInBeams) && _spForcesInBeams.Children.Count > 0)
                LegendResults.Children.Add(_spForcesInBeams);
        }
        /// <summary>
        /// Detaches the shell stress legend panel, then attaches it again only if any of the twelve
        /// listed force or moment entries is checked. Removing first keeps it from appearing twice,
        /// and the else-if means a single add even when entries from both groups are checked.
        /// </summary>
        public void UpdateShellStressesLegends()
        {
            if (LegendResults.Children.Contains(_spStressesInShells))
                LegendResults.Children.Remove(_spStressesInShells);
            if (
                MembraneForceN1ButtonMenu.IsChecked ||
                MembraneForceN2ButtonMenu.IsChecked ||
                MembraneForceN1N2ButtonMenu.IsChecked ||
                BendingForceM1ButtonMenu.IsChecked ||
                BendingForceM2ButtonMenu.IsChecked ||
                BendingForceM1M2ButtonMenu.IsChecked)
            {
                LegendResults.Children.Add(_spStressesInShells);
            }
            else if (
                MembraneForceNxButtonMenu.IsChecked ||
                MembraneForceNyButtonMenu.IsChecked ||
                MembraneForceNxyButtonMenu.IsChecked ||
                BendingForceMxButtonMenu.IsChecked ||
                BendingForceMyButtonMenu.IsChecked ||
                BendingForceMxyButtonMenu.IsChecked)
            {
                LegendResults.Children.Add(_spStressesInShells);
            }
        }
        /// <summary>
        /// Uses the same detach-then-reattach scheme for the NGSSD legend panel across four groups
        /// of menu entries (the Eps, Sigma, TractD/CompD/APS and Rebars entries). Any checked entry
        /// in any group attaches the one shared panel, once.
        /// </summary>
        public void UpdateShellNGSSDLegends()
        {
            if (LegendResults.Children.Contains(_spNGSSDInShells))
                LegendResults.Children.Remove(_spNGSSDInShells);
            if (
                NGSSDEpsXMeanButtonMenu.IsChecked ||
                NGSSDEpsXMaxButtonMenu.IsChecked ||
                NGSSDEpsXMinButtonMenu.IsChecked ||
                NGSSDEpsYMeanButtonMenu.IsChecked ||
                NGSSDEpsYMaxButtonMenu.IsChecked ||
                NGSSDEpsYMinButtonMenu.IsChecked ||
                NGSSDEpsXYMeanButtonMenu.IsChecked ||
                NGSSDEpsXYMaxButtonMenu.IsChecked ||
                NGSSDEpsXYMinButtonMenu.IsChecked
                )
            {
                LegendResults.Children.Add(_spNGSSDInShells);
            }
            else if (
                NGSSDSigmaXMeanButtonMenu.IsChecked ||
                NGSSDSigmaXMaxButtonMenu.IsChecked ||
                NGSSDSigmaXMinButtonMenu.IsChecked ||
                NGSSDSigmaYMeanButtonMenu.IsChecked ||
                NGSSDSigmaYMaxButtonMenu.IsChecked ||
                NGSSDSigmaYMinButtonMenu.IsChecked ||
                NGSSDSigmaXYMeanButtonMenu.IsChecked ||
                NGSSDSigmaXYMaxButtonMenu.IsChecked ||
                NGSSDSigmaXYMinButtonMenu.IsChecked)
            {
                LegendResults.Children.Add(_spNGSSDInShells);
            }
            else if (
                NGSSDTractDMeanButtonMenu.IsChecked ||
                NGSSDTractDMaxButtonMenu.IsChecked ||
                NGSSDCompDMeanButtonMenu.IsChecked ||
                NGSSDCompDMaxButtonMenu.IsChecked ||
                NGSSDAPSMeanButtonMenu.IsChecked ||
                NGSSDAPSMaxButtonMenu.IsChecked)
            {
                LegendResults.Children.Add(_spNGSSDInShells);
            }
            else if (
                NGSSDRebarsSAMeanButtonMenu.IsChecked ||
                NGSSDRebarsSAMaxButtonMenu.IsChecked ||
                NGSSDRebarsSAMinButtonMenu.IsChecked ||
                NGSSDRebarsSEMeanButtonMenu.IsChecked ||
                NGSSDRebarsSEMaxButtonMenu.IsChecked ||
                NGSSDRebarsSEMinButtonMenu.IsChecked)
            {
                LegendResults.Children.Add(_spNGSSDInShells);
            }
        }
        /// <summary>
        /// Creates a new main window titled fname and registers it in Session.Windows. The order
        /// matters: the new window first gets menu entries for the windows already open, then it
        /// joins the list, then every window in the list, the new one included, gets an entry for
        /// fname. With open windows A and B, a new window C ends with entries A, B, C, and A and B
        /// each gain C. Adding C to the list before the first loop would give C its own entry
        /// twice.
        /// </summary>
        private MainWindow CreateNewMainWindow(string fname)
        {
            MainWindow W = new MainWindow(false);
            W.Title = fname;
            for (int i = 0; i < Session.Windows.Count; i++)
                W.AddNewWindow(Session.Windows[i].Title);
            Session.Windows.Add(W);
            foreach (Window item in Session.Windows)
            {
                // The cast requires every entry of Session.Windows to be a MainWindow; any other
                // Window type throws InvalidCastException here.
                MainWindow window = (MainWindow)item;
                window.AddNewWindow(fname);
            }
            return W;
        }
        /// <summary>
        /// Appends one Window menu entry labelled with the title and routes its click to
        /// WindowMenu_Click. Calling it twice with the same title adds two entries, since nothing
        /// checks for duplicates.
        /// </summary>
        public void AddNewWindow(string title)
        {
            MenuItem item = new MenuItem
            {
                Header = title
            };
            item.Click += WindowMenu_Click;
            WindowMenuItem.Items.Add(item);
        }
        /// <summary>
        /// Shows the hover inspector for the current view. It does nothing when the spy menu entry
        /// is off or the window is not active. Otherwise it clears the previous tooltip and panels
        /// and, only while no mouse button is held, hit-tests the viewport under the pointer: it
        /// looks for nodes first and, if none are found, for elements.
        /// </summary>
        private void ShowSpy(MouseEventArgs e)
        {
            if (!SpyMenuItem.IsChecked || !IsActive) return;
            WasElemHit = false;
            curView.VpTooltip.IsOpen = false;
            curView.VpTooltip.Content = null;
            // Clearing the items and detaching GridNodes, GridElems and SpRes from Sp means each
            // one is re-attached below only if this pass fills it, so the tooltip never shows data
            // from an earlier pass. SpRes is later re-added without a Contains check; this removal
            // is what keeps it from appearing twice.
            GridNodes.Items.Clear();
            GridElems.Items.Clear();
            SpRes.Children.Clear();
            // Remove attributes
            Sp.Children.Remove(GridNodes);
            Sp.Children.Remove(GridElems);
            Sp.Children.Remove(SpRes);
            // If any button is held, the lookup is skipped and the tooltip stays closed.
            if (e.LeftButton == MouseButtonState.Released && e.MiddleButton == MouseButtonState.Released && e.RightButton == MouseButtonState.Released)
            {
                Point position = e.GetPosition(curView.Vp);
                HitTestResult hit = VisualTreeHelper.HitTest(curView.Vp, position);
                // http://helixtoolkit.org/cookbook/find_position_on_mouse_click

                if (hit != null)
                {
                    // The cast yields null when the hit is not on a mesh geometry; that null is
                    // passed to the spy methods as is.
                    RayMeshGeometry3DHitTestResult mesh3D = hit as RayMeshGeometry3DHitTestResult;
                    List<int> ListNodesInitHit = new List<int>();
                    List<int> ListNodesDispHit = new List<int>();
                    // Nodes are searched in the displaced and/or initial configuration according
                    // to the two toggles, with 20.0 passed as the search range. Both lists start
                    // empty, and afterwards only their counts are read.
                    if ((BtDispConf.IsChecked.HasValue && BtDispConf.IsChecked.Value)) SpyOnDispNodes(ref ListNodesDispHit, position, mesh3D, 20.0, false);
                    if ((BtInitialConf.IsChecked.HasValue && BtInitialConf.IsChecked.Value)) SpyOnInitNodes(ref ListNodesInitHit, position, mesh3D, 20.0, false);
                    // Elements are searched only when no node was found in either configuration,
                    // and the displaced configuration takes precedence when both toggles are on.
                    if (ListNodesInitHit.Count == 0 && ListNodesDispHit.Count == 0)
                    {
                        if (BtDispConf.IsChecked.HasValue && BtDispConf.IsChecked.Value) SpyOnDispElements(mesh3D);
                        else if (BtInitialConf.IsChecked.HasValue && BtInitialConf.IsChecked.Value)
                        {
                            // In the initial configuration, when paintable results are plotted and
                            // NodesSwitched is set, the method returns before the element lookup,
                            // so the tooltip stays closed.
                            if (PlottingPaintableResults && NodesSwitched) return;
                            SpyOnInitElements(mesh3D);
                        }
                    }
                    // The re-attachment order sets the tooltip layout: element grid first, then
                    // node grid, then the results panel.
                    if (!Sp.Children.Contains(GridElems) && GridElems.Items.Count > 0) Sp.Children.Add(GridElems);
                    if (!Sp.Children.Contains(GridNodes) && GridNodes.Items.Count > 0) Sp.Children.Add(GridNodes);
                    if (SpRes.Children.Count > 0)
                        Sp.Children.Add(SpRes);
                    // The tooltip opens, with Sp as its content, only when at least one grid or
                    // the results panel has something to show.
                    if (!GridNodes.Items.IsEmpty || !GridElems.Items.IsEmpty || SpRes.Children.Count > 0)
                    {
                        curView.VpTooltip.Content = Sp;
                        curView.VpTooltip.IsOpen = true;
                    }
                }
            }
        }
    }
}
