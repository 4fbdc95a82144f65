/*
 * Handles picking and resetting in the main window's 3D viewports. Both hit-test callbacks turn
 * the triangle under a ray into a model element, using a per-view facet map. The map holds either
 * the displaced or the undisplaced shapes, depending on CheckingDispSpy, and the view is chosen by
 * curViewIdx - 1. HitResult filters the element by visibility and menu toggles, adds a summary row
 * to GridElems, and appends results for the time step selected in Times to SpRes.
 * HitResultLabelValue instead flips a per-element label flag. WasElemHit tells the caller whether
 * a pick counted. ClearFormFieldsAndViewport resets the model fields, result flags and current
 * view to their empty defaults.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using Diamond.Library;
using HelixToolkit.Wpf;
using System.IO;
using static System.Drawing.ColorConverter;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Colors = System.Windows.Media.Colors;
using Color = System.Windows.Media.Color;
using Diamond.Common;
using Diamond.Common.Entities;
using OxyPlot;
using OxyPlot.Series;
using DataPoint = OxyPlot.DataPoint;
using Line = OxyPlot.Series.LineSeries;
using LegendPosition = OxyPlot.Legends.LegendPosition;
using HitTestResult = System.Windows.Media.HitTestResult;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit;


using MenuItem = System.Windows.Controls.MenuItem;
using Point3D = System.Windows.Media.Media3D.Point3D;



namespace Diamond
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Functions used to mnamage the behaviour of the main window and the ViewPort3D's
        // Hit testing on views for diff purposes
        private HitTestResultBehavior HitResult(HitTestResult rawresult)
        {


            // Hit results that are not ray hits on a mesh give null here and fall straight to the
            // final Stop, leaving WasElemHit unchanged.
            RayMeshGeometry3DHitTestResult rayResult = rawresult as RayMeshGeometry3DHitTestResult;

            if (rayResult != null)
            {
                // Set before the lookup, so a triangle missing from the facet map returns Stop
                // with WasElemHit still true. Only the filters below reset it to false.
                WasElemHit = true;
                Diamond.Common.Element elem;
                if (CheckingDispSpy)
                {
                    // The key is the hit mesh plus the three vertex indices of the hit triangle.
                    // Displaced shapes use their own map because they are separate meshes from the
                    // undisplaced model.
                    if (!ElemDisplacedByFacet[curViewIdx - 1].TryGetValue(new Facet { Mesh = rayResult.MeshHit, I1 = rayResult.VertexIndex1, I2 = rayResult.VertexIndex2, I3 = rayResult.VertexIndex3 }, out elem))
                    {
                        return HitTestResultBehavior.Stop;
                    }
                }
                else
                {
                    // Undisplaced lookup, used when displaced shapes are not being inspected. Each
                    // view has its own map, indexed from zero by curViewIdx - 1.
                    if (!ElemByFacet[curViewIdx - 1].TryGetValue(new Facet { Mesh = rayResult.MeshHit, I1 = rayResult.VertexIndex1, I2 = rayResult.VertexIndex2, I3 = rayResult.VertexIndex3 }, out elem))
                    {
                        return HitTestResultBehavior.Stop;
                    }
                }

                // Stays empty for springs and for every element kind not matched in the result
                // scenarios below, so the Properties column is blank for them.
                string propsType = "";
                if (TypeScenario == Scenario.Mechanical) // the composition of the elements can only be seen if the scenario is in preprocessing
                {
                    // A picked element counts only if it is visible and its element menu toggle is
                    // checked. Otherwise WasElemHit is cleared and nothing is listed. Shells and
                    // solids also count while PlottingPaintableResults is true, even with their
                    // toggle off.
                    switch (elem.Type)
                    {
                        case TypeOfElement.Beam:
                            if (!Beams[elem.Id].Visible ||
                                !(bool)ElementsButtonMenuBeams.IsChecked)
                            {
                                WasElemHit = false;
                                return HitTestResultBehavior.Stop;
                            }
                            // Section is an index into the beam section name list. Trusses and
                            // shells use their own lists below, and solids look up their material
                            // instead.
                            propsType = BeamSectionTypeNames[Beams[elem.Id].Section];
                            break;
                        case TypeOfElement.Truss:
                            if (!Trusses[elem.Id].Visible ||
                                !(bool)ElementsButtonMenuTrusses.IsChecked)
                            {
                                WasElemHit = false;
                                return HitTestResultBehavior.Stop;
                            }
                            propsType = TrussSectionTypeNames[Trusses[elem.Id].Section];
                            break;
                        case TypeOfElement.Spring:
                            if (!Springs[elem.Id].Visible ||
                                !(bool)ElementsButtonMenuSprings.IsChecked)
                            {
                                WasElemHit = false;
                                return HitTestResultBehavior.Stop;
                            }
                            break;
                        case TypeOfElement.Shell:
                            if (!Shells[elem.Id].Visible ||
                                (!(bool)ElementsButtonMenuShells.IsChecked && !PlottingPaintableResults))
                            {
                                WasElemHit = false;
                                return HitTestResultBehavior.Stop;
                            }
                            propsType = ShellSectionTypeNames[Shells[elem.Id].Section];
                            break;
                        case TypeOfElement.Solid:
                            if (!Solids[elem.Id].Visible ||
                                (!(bool)ElementsButtonMenuSolids.IsChecked && !PlottingPaintableResults))
                            {
                                WasElemHit = false;
                                return HitTestResultBehavior.Stop;
                            }
                            propsType = Materials[Solids[elem.Id].Material];
                            break;
                    }
                }
                else // only the material of the solid elements can be seen
                {
                    // Outside the mechanical scenario no visibility filtering is done. Only solids
                    // in these four scenarios get a property text, their material name.
                    if ((TypeScenario == Scenario.StressesStrainsOrModulusInFibers
                         || TypeScenario == Scenario.OldTemperat
                         || TypeScenario == Scenario.Temperature
                         || TypeScenario == Scenario.Torsion) && elem.Type == TypeOfElement.Solid)
                    {
                        propsType = Materials[Solids[elem.Id].Material];
                    }
                }

                // Ids and node numbers are stored from zero and shown from one. For example, beam
                // Id 4 with nodes 0 and 3 is listed as "Beam 5" made of "1, 4".
                ElemFound newelem = null;
                switch (elem.Type)
                {
                    case TypeOfElement.Beam:
                        newelem = new ElemFound
                        {
                            Element = "Beam " + (elem.Id + 1),
                            Displaced = CheckingDispSpy,
                            MadeOfNodes = (Beams[elem.Id].Node1 + 1) + ", " + (Beams[elem.Id].Node2 + 1),
                            Properties = propsType
                        };
                        break;
                    case TypeOfElement.Truss:
                        newelem = new ElemFound
                        {
                            Element = "Truss " + (elem.Id + 1),
                            Displaced = CheckingDispSpy,
                            MadeOfNodes = (Trusses[elem.Id].Node1 + 1) + ", " + (Trusses[elem.Id].Node2 + 1),
                            Properties = propsType
                        };
                        break;
                    case TypeOfElement.Spring:
                        newelem = new ElemFound
                        {
                            Element = "Spring " + (elem.Id + 1),
                            Displaced = CheckingDispSpy,
                            MadeOfNodes = (Springs[elem.Id].Node1 + 1).ToString(),
                            Properties = propsType
                        };
                        break;
                    case TypeOfElement.Shell:
                    {
                        var shell = Shells[elem.Id];
                        newelem = new ElemFound
                        {
                            Element = "Shell " + (elem.Id + 1),
                            Displaced = CheckingDispSpy,
                            MadeOfNodes = String.Join(", ", new[] { shell.Node1 + 1, shell.Node2 + 1, shell.Node3 + 1, shell.Node4 + 1 }),
                            Properties = propsType
                        };
                        break;
                    }
                    case TypeOfElement.Solid:
                    {
                        var solid = Solids[elem.Id];
                        int[] solidNodes;
                        // A node slot of -1 marks it as unused, which gives 3, 4, 6 or 8 nodes.
                        // For example, Node4 to Node6 set and Node7 = -1 lists six nodes; Node4 =
                        // -1 lists only the first three.
                        if (solid.Node4 == -1)
                            solidNodes = new[] { solid.Node1, solid.Node2, solid.Node3 };
                        else if (solid.Node5 == -1)
                            solidNodes = new[] { solid.Node1, solid.Node2, solid.Node3, solid.Node4 };
                        else if (solid.Node7 == -1)
                            solidNodes = new[] { solid.Node1, solid.Node2, solid.Node3, solid.Node4, solid.Node5, solid.Node6 };
                        else
                            solidNodes = new[] { solid.Node1, solid.Node2, solid.Node3, solid.Node4, solid.Node5, solid.Node6, solid.Node7, solid.Node8 };

                        newelem = new ElemFound
                        {
                            Element = "Solid " + (elem.Id + 1),
                            Displaced = CheckingDispSpy,
                            MadeOfNodes = String.Join(", ", solidNodes.Select(n => n + 1)),
                            Properties = propsType
                        };
                        break;
                    }
                    case TypeOfElement.None:
                        break;
                    default:
                        // Any element type beyond the listed enum values is treated as an error
                        // rather than ignored.
                        throw new ArgumentOutOfRangeException();
                }

                // A pick that yields an entry equal to one already listed returns early, so its
                // load and result panels are not appended to SpRes a second time.
                if (GridElems.Items.Contains(newelem)) return HitTestResultBehavior.Stop;
                GridElems.Items.Add(newelem);
                // Beam details below are gated by the Have... flags. The load dictionaries are
                // null after ClearFormFieldsAndViewport, and these flags are reset there too.
                if (elem.Type == TypeOfElement.Beam)
                {
                    if (HaveBeamDistributedLoads)
                    {
                        // Only beams with an entry in BeamLoads get a line; the loads are joined
                        // with commas.
                        if (BeamLoads.ContainsKey(elem.Id))
                           SpRes.Children.Add(new TextBlock()
                           {
                               Text = "Distributed Loads : " + String.Join(", ",
                                                              BeamLoads[elem.Id])
                           });
                    }

                    if (HaveTrapGlobalLoads)
                    {
                            // Trapezoidal loads in global axes are keyed by beam id.
                            // ToString(NDim) formats the load for the current 2D or 3D model.
                            if (TrapGlobalBeamLoads.ContainsKey(elem.Id))
                                {
                            var trapGlobLod = TrapGlobalBeamLoads[elem.Id];

                            SpRes.Children.Add(new TextBlock()
                            {
                                Text = "Trapezoidal loads (global axes) : " +
                                                                     String.Join(", ", trapGlobLod.ToString(NDim))
                            });
                        }
                    }

                    if (HaveTrapLocalLoads)
                    {
                        // Same as the global-axes case, but read from the local-axes dictionary.
                        if (TrapLocalBeamLoads.ContainsKey(elem.Id))
                        {
                            SpRes.Children.Add(new TextBlock()
                            {
                                Text = "Trapezoidal loads (local axes) : " + String.Join(
                                                                           ", ",
                                                                           TrapLocalBeamLoads[elem.Id]
                                                                              .ToString(NDim))
                            });
                        }
                           
                    }

                    if (HaveMnvinBeams)
                    {
                        // Both grids are detached from their old rows before the rows for this
                        // beam are built.
                        GridMnv_2D.ItemsSource = null;
                        GridMnv_3D.ItemsSource = null;
                        // Results come from the time step selected in Times, so changing the
                        // selection changes the values shown on the next pick.
                        var dotStep = StepsDisp[Times.SelectedIndex];

                        SpRes.Children.Add(new TextBlock()
                        {
                            Text = "MNV :"
                        });


                        var forces = new List<object>();

                        // Each row starts with the 1-based integration point number, and there are
                        // NIntegrationPoints rows. A 2D model shows axial force, Vz and Mz. A 3D
                        // model adds Vy, My, Mw and Mr2.
                        if (NDim == 2)
                        {
                            //With Mnv of Beam members

                            for (int i = 0; i < NIntegrationPoints; i++)
                                forces.Add(new object[]
                                {
                                    i + 1, dotStep.MNVForcesInBeams[elem.Id, i].AxialForce,
                                    dotStep.MNVForcesInBeams[elem.Id, i].ShearForceVz,
                                    dotStep.MNVForcesInBeams[elem.Id, i].BendingMomentMz
                                });
                            // The 2D row source replaces any earlier one on the shared grid.
                            GridMnv_2D.ItemsSource = forces;
                            // The same grid instance is reused across picks. Adding it to the
                            // panel again while it is already a child would make WPF throw, hence
                            // the Contains check.
                            if (!SpRes.Children.Contains(GridMnv_2D)) SpRes.Children.Add(GridMnv_2D);
                        }
                        else
                        {
                            for (int i = 0; i < NIntegrationPoints; i++)
                                forces.Add(new object[]
                                {
                                    i + 1, dotStep.MNVForcesInBeams[elem.Id, i].AxialForce,
                                    dotStep.MNVForcesInBeams[elem.Id, i].ShearForceVz,
                                    dotStep.MNVForcesInBeams[elem.Id, i].BendingMomentMz,
                                    dotStep.MNVForcesInBeams[elem.Id, i].ShearForceVy,
                                    dotStep.MNVForcesInBeams[elem.Id, i].BendingMomentMy,
                                    dotStep.MNVForcesInBeams[elem.Id, i].WarpingMomentMw,
                                    dotStep.MNVForcesInBeams[elem.Id, i].RadialMomentMr2
                                });

                            GridMnv_3D.ItemsSource = forces;
                            // Same reuse rule for the 3D grid.
                            if (!SpRes.Children.Contains(GridMnv_3D)) SpRes.Children.Add(GridMnv_3D);
                        }
                    }

                    // Relaxations are shown only if relaxation types exist and the relax toggle is
                    // checked.
                    if (ListOfBeamRelaxTypes.Count() > 0)
                    {
                        if ((bool)RelaxButton.IsChecked)
                        {
                            var b = Beams[elem.Id];
                            // RelBeamNumber counts from one and 0 means no relaxation. For
                            // example, RelBeamNumber 2 reads ListOfBeamRelaxTypes[1], and its rel1
                            // and rel2 DOF lists are joined with " ; ".
                            if (b.RelBeamNumber > 0 && b.Visible)
                                SpRes.Children.Add(new TextBlock()
                                {
                                    Text = "Relaxations: " + String.Join(", ", 
                            ListOfBeamRelaxTypes[b.RelBeamNumber - 1].rel1.PrintDOFs(
                                                                                        NDim)) +
                                    " ; " + String.Join(", ", ListOfBeamRelaxTypes[b.RelBeamNumber - 1]
                                                                            .rel2.PrintDOFs(NDim))
                            });
                        }
                    }
                }

                // Fiber results apply only to solids picked in the fiber scenario. Each of the
                // three blocks below adds its line independently when both of its flags are set.
                if (elem.Type == TypeOfElement.Solid && TypeScenario == Scenario.StressesStrainsOrModulusInFibers)
                {
                    if (HaveStressesInBeam && FiberStresses)
                    {
                        GridFiberStresses.ItemsSource = null;
                        // Values are looked up by the currently plotted beam and Gauss point pair,
                        // then indexed by the picked solid's id, at the time step selected in
                        // Times.
                        var stepValuesInFiber = StepsValuesInFibers[Times.SelectedIndex];
                        var idToShow = elem.Id;
                        var stressInFiber = stepValuesInFiber.StressesInBeamElems.ValuesInFibers[
                            Tuple.Create(beamPlotted, gaussPointPlotted)][idToShow];
                        {

                            SpRes.Children.Add(new TextBlock()
                            {
                                Text = "Fiber Stress: σ = " + String.Join(", ", stressInFiber)
                            });
                        }
                    }


                    if (HaveStrainsInBeam && FiberStrains)
                    {
                        // Strains follow the same lookup as stresses, from the strain table.
                        GridFiberStresses.ItemsSource = null;
                        var stepValuesInFiber = StepsValuesInFibers[Times.SelectedIndex];
                        var idToShow = elem.Id;
                        var strainInFiber = stepValuesInFiber.StrainsInBeamElems.ValuesInFibers[
                            Tuple.Create(beamPlotted, gaussPointPlotted)][idToShow];
                        SpRes.Children.Add(new TextBlock()
                        {
                            Text = "Fiber Strain: ε = " + String.Join(", ", strainInFiber)
                        });
                    }

                    if (HaveModulusInBeam && FiberModulus)
                    {
                        // Tangent modulus follows the same lookup again, from the modulus table.
                        GridFiberStresses.ItemsSource = null;
                        var stepValuesInFiber = StepsValuesInFibers[Times.SelectedIndex];
                        var idToShow = elem.Id;
                        var modulusInFiber = stepValuesInFiber.ModulusInBeamElems.ValuesInFibers[
                            Tuple.Create(beamPlotted, gaussPointPlotted)][idToShow];
            
                        SpRes.Children.Add(new TextBlock()
                        {
                            Text = "Fiber Tangent Modulus: E = " + String.Join(", ", modulusInFiber)
                        });
                    }

                }

                // Spring axial force and pressure are arrays indexed by spring id for the selected
                // time step.
                if (HaveNinSprings && elem.Type == TypeOfElement.Spring)
                {

                    SpRes.Children.Add(new TextBlock()
                    {
                        Text = "Axial Force = " +
                                                   StepsDisp[Times.SelectedIndex].SoilNx[elem.Id]
                    });
                    SpRes.Children.Add(new TextBlock()
                    {
                        Text = "Pressure = " +
                                                   StepsDisp[Times.SelectedIndex].PressNx[elem.Id]
                    });
                }

                // Truss axial force is read the same way, indexed by truss id.
                if (HaveNinTrusses && elem.Type == TypeOfElement.Truss)
                {
                    SpRes.Children.Add(new TextBlock()
                    {
                        Text = "Axial Force = " +
                                                   StepsDisp[Times.SelectedIndex].NInTrusses[elem.Id]
                    });
                }

                if (elem.Type == TypeOfElement.Shell)
                {
                    // Shell forces always give four rows per shell, numbered 1 to 4. Bending rows
                    // hold Mx, My, Mxy, M1, M2 and Alpha; membrane rows hold the matching N values
                    // and Alpha.
                    if (HavePrnmxShell)
                    {
                        SpRes.Children.Add(new TextBlock()
                        {
                            Text = "Bending Forces :"
                        });


                        var dotStep = StepsDisp[Times.SelectedIndex];

                        var forces = new List<object>();

                        for (int i = 0; i < 4; i++)
                            forces.Add(new object[]
                            {
                                i + 1, dotStep.BendingForcesInShells[elem.Id, i].Mx,
                                dotStep.BendingForcesInShells[elem.Id, i].My,
                                dotStep.BendingForcesInShells[elem.Id, i].Mxy,
                                dotStep.BendingForcesInShells[elem.Id, i].M1,
                                dotStep.BendingForcesInShells[elem.Id, i].M2,
                                dotStep.BendingForcesInShells[elem.Id, i].Alpha
                            });
                        GridMxShell.ItemsSource = forces;
                        // The grid is added each time this block runs, with no Contains check.
                        SpRes.Children.Add(GridMxShell);
                    }

                    if (HavePrnnxShell)
                    {
                        SpRes.Children.Add(new TextBlock()
                        {
                            Text = "Membrane Forces :"
                        });

                        var dotStep = StepsDisp[Times.SelectedIndex];

                        var forces = new List<object>();

                        for (int i = 0; i < 4; i++)
                            forces.Add(new object[]
                            {
                                i + 1, dotStep.MembraneForcesInShells[elem.Id, i].Nx,
                                dotStep.MembraneForcesInShells[elem.Id, i].Ny,
                                dotStep.MembraneForcesInShells[elem.Id, i].Nxy,
                                dotStep.MembraneForcesInShells[elem.Id, i].N1,
                                dotStep.MembraneForcesInShells[elem.Id, i].N2,
                                dotStep.MembraneForcesInShells[elem.Id, i].Alpha
                            });

                        GridNxShell.ItemsSource = forces;
                        SpRes.Children.Add(GridNxShell);
                    }
                }


            }

            // Every path returns Stop, so only the first mesh hit reported is processed.
            return HitTestResultBehavior.Stop;
        }


        // Hit testing on views for diff purposes
        private HitTestResultBehavior HitResultLabelValue(HitTestResult rawresult)
        {
           
            // Same facet lookup as HitResult, but a valid pick only toggles label flags and adds
            // nothing to the grids.
            RayMeshGeometry3DHitTestResult rayResult = rawresult as RayMeshGeometry3DHitTestResult;

            if (rayResult != null)
            {
                WasElemHit = true;
                Diamond.Common.Element elem;
                if (CheckingDispSpy)
                {
                    if (!ElemDisplacedByFacet[curViewIdx - 1].TryGetValue(new Facet { Mesh = rayResult.MeshHit, I1 = rayResult.VertexIndex1, I2 = rayResult.VertexIndex2, I3 = rayResult.VertexIndex3 }, out elem))
                    {
                        return HitTestResultBehavior.Stop;
                    }
                }
                else
                {
                    if (!ElemByFacet[curViewIdx - 1].TryGetValue(new Facet { Mesh = rayResult.MeshHit, I1 = rayResult.VertexIndex1, I2 = rayResult.VertexIndex2, I3 = rayResult.VertexIndex3 }, out elem))
                    {
                        return HitTestResultBehavior.Stop;
                    }
                }

                // the composition of the elements can only be seen if the scenario is in preprocessing
                if (TypeScenario == Scenario.Mechanical)
                {
                    switch (elem.Type)
                    {
                        case TypeOfElement.Beam:
                            if (!ElementsButtonMenuBeams.IsChecked ||
                                !Beams[elem.Id].Visible)
                            {
                                WasElemHit = false;
                                return HitTestResultBehavior.Stop;
                            }

                            // Flipping the flag means one pick turns the label on and a second
                            // pick on the same beam turns it off.
                            LabelsActivatedInBeams[elem.Id] = !LabelsActivatedInBeams[elem.Id];
                            break;
                        case TypeOfElement.Truss:
                            if (!ElementsButtonMenuTrusses.IsChecked ||
                                !Trusses[elem.Id].Visible)
                            {
                                WasElemHit = false;
                                return HitTestResultBehavior.Stop;
                            }

                            LabelsActivatedInTrusses[elem.Id] = !LabelsActivatedInTrusses[elem.Id];
                            break;
                        case TypeOfElement.Spring:
                            if (!ElementsButtonMenuSprings.IsChecked ||
                                !Springs[elem.Id].Visible)
                            {
                                WasElemHit = false;
                                return HitTestResultBehavior.Stop;
                            }

                            LabelsActivatedInSprings[elem.Id] = !LabelsActivatedInSprings[elem.Id];
                            break;
                        // Shells and solids use the same visibility rule as HitResult, so
                        // paintable result plots keep them pickable with their toggle off.
                        case TypeOfElement.Shell:
                            if (!Shells[elem.Id].Visible ||
                                (!(bool)ElementsButtonMenuShells.IsChecked && !PlottingPaintableResults))
                            {
                                WasElemHit = false;
                                return HitTestResultBehavior.Stop;
                            }

                            LabelsActivatedInShells[elem.Id] = !LabelsActivatedInShells[elem.Id];
                            break;
                        case TypeOfElement.Solid:
                            if (!Solids[elem.Id].Visible ||
                                (!(bool)ElementsButtonMenuSolids.IsChecked && !PlottingPaintableResults))
                            {
                                WasElemHit = false;
                                return HitTestResultBehavior.Stop;
                            }
                            // Solids pass the filter but have no label flag to toggle.
                            break;
                    }
                }
            }

            return HitTestResultBehavior.Stop;
        }

        #endregion
        /// <summary>
        /// Keeps the window flag and the current view's copy in step. Setting formActive alone
        /// would leave curView out of date.
        /// </summary>
        private void setformActive(bool newval)
        {
            formActive = newval;

            this.curView.formActive = newval;
        }

        /// <summary>
        /// Resets the model to an empty state. Counts go to zero, NDim and NIntegrationPoints to 2,
        /// NDofMax to 1 and the scenario to None.
        /// </summary>
        private void ClearFormFieldsAndViewport()
        {
            Faces = null;
            NDim = 2;
            ListNodes = null;


            TypeScenario = Scenario.None;
            // Clear data
            NbNodes = NbBeams = NbSolids = NbShells = NbSprings = NbTrusses = NbVoids = 0;
            NIntegrationPoints = 2;

            // Step and fiber results are cleared, so Times-indexed lookups in HitResult have no
            // data until new results are loaded.
            StepsDisp.Clear();
            StepsTempOld.Clear();
            StepsTemp.Clear();
            SecsTemp.Clear();
            StepsValuesInFibers.Clear();
            


            Cddls.Clear();
            Fixations.Clear();
            Edges.Clear();

            // Facet maps are cleared for every one of the TotNbViews views, not just the current
            // one. Stale triangles therefore cannot map a later pick to an element that no longer
            // exists.
            for (int i = 0; i < TotNbViews; i++)
            {
                ElemByFacet[i].Clear();
                ElemDisplacedByFacet[i].Clear();
            }


            ListFrontiers.Clear();
            ListVoids.Clear();
            ListOfBeamRelaxTypes.Clear();

            Materials.Clear();
            BeamSectionTypeNames.Clear();
            TrussSectionTypeNames.Clear();
            ShellSectionTypeNames.Clear();
            ShellSectionTypeZ0.Clear();
            SHSTNThick.Clear();
            SHSTThicks.Clear();
            Sames.Clear();
            NbSAME = 0;
            ListOfThirdNodes.Clear();
            Warpings.Clear();
            // These load dictionaries are set to null rather than cleared. HitResult only reads
            // them behind the Have... flags reset below.
            ShellLoads = BeamLoads = null;
            TrapLocalBeamLoads =null;
            TrapGlobalBeamLoads = null;

            LoadVectorsNodeload.Clear();
            LoadVectorsDistrbeam.Clear();
            LoadVectorsTrapGlobalBeam.Clear();
            LoadVectorsTrapLocalBeam.Clear();
            LoadVectorsDistrshell.Clear();

            Functions.Clear();

            NbBeamSectionType = NbTrussSectionType = NbShellSectionType = NbMaterials = 0;
            NDofMax = 1;

            // Every result-availability flag is reset, so no result panel is offered until new
            // data sets them again.
            HaveSSDinShells = HaveModulusInBeam=HaveStrainsInBeam=HaveStressesInBeam=HaveShellDistributedLoads = HaveBeamDistributedLoads = HaveNodeLoads = HaveReactions = HaveNinSprings = HaveNinTrusses = HavePrnmxShell = HavePrnnxShell=HaveMnvinBeams = false;
            HaveEIinBeams = HaveNHyLoads = HaveRebars = false;
            HasDefVectors = false;
            HasElemTemp = false;
            HasHasemi = HasLocafi = false;

            // Clear view
            curView.Vp.Children.Clear();
            // Clearing the viewport also removes the lights, so they are added back first.
            // Otherwise the rebuilt scene would be unlit.
            curView.Vp.Children.Add(this.curView.Lights);
            
            ((ModelVisual3D)curView.VisualNodesText).Children.Clear();
            curView.VisualNodesPoint.Children.Clear();
            
            // Set to null rather than emptied, unlike the other visual groups here.
            curView.VisualElements = null;
            
            // Only the current view's visual groups are emptied here, while the facet maps above
            // are cleared for every view.
            curView.VisualWireframe.Children.Clear();
            curView.VisualBeams.Children.Clear();
            curView.VisualTrusses.Children.Clear();
            curView.VisualContour.Children.Clear();
            curView.VisualShells.Children.Clear();
            curView.VisualSolids.Children.Clear();
            // Displaced copies are cleared too, matching the displaced facet maps that were
            // emptied above.
            curView.VisualBeamsDisplaced.Children.Clear();
            curView.VisualTrussesDisplaced.Children.Clear();
            curView.VisualShellsDisplaced.Children.Clear();
            curView.VisualSolidsDisplaced.Children.Clear();

            curView.VisualShellsDisplacementsColor.Children.Clear();
            curView.VisualFrontiers.Children.Clear();
            curView.VisualSolidsDisplacementsColor.Children.Clear();
        }

        
    }
}
