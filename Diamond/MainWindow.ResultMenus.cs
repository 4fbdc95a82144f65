/*
 * Turns result menu toggles in the main window into plotted result visuals for beams, springs,
 * trusses and shells. Each Checked handler returns early unless the form is active and a scenario
 * is set. It then clears selections that cannot be shown together, records a progress text, and
 * calls an update method with the legend, that text, the item's IsChecked state and a result type.
 * Each Unchecked handler makes the same update call, which now receives a false IsChecked, so one
 * method both draws and removes a visual. Shell handlers also keep the chosen result in the shared
 * TypeStress or TypeNGSSD fields and set PlottingPaintableResults.
 */
using Diamond.Library;
using System.Windows;
using System.Windows.Controls;
using Diamond.Common;
using System.Windows.Media.Media3D;
using System.Windows.Media;
using System.Windows.Threading;
using System.Runtime.ExceptionServices;

namespace Diamond
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Shows beam bending stiffness; this is the template that the other beam Checked handlers
        /// follow.
        /// </summary>
        private void BendingStiffnessButtonMenu_Checked(object sender, RoutedEventArgs e)
        {
            // Returns before touching any menu state, so a toggle made while the form is inactive
            // or no scenario is loaded changes nothing on screen and leaves the other items
            // checked.
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // Comparing with false runs this block only when RbDiagsNMV is exactly unchecked; in
            // every other state, element and displacement items stay selected next to the beam
            // result.
            if (RbDiagsNMV.IsChecked==false)
            {
                UnCheckElements();
                UnCheckDisplacements();
                // The equality check is an ordinal, case-sensitive string comparison, so
                // UnCheckBSTemp runs only when codeVersion matches that literal exactly.
                if (codeVersion == "ZENVOLIN")
                    UnCheckBSTemp();
            }
            // Passing sender keeps the item that raised this event checked while the other beam
            // stress items are cleared; clearing it too would cancel the selection the user just
            // made.
            UnCheckAllBeamStressesExcept(sender);
            // Truss stress items are cleared too, so a truss result and this beam stiffness result
            // are not left selected together.
            UnCheckTrussStresses();
            // The text stored here is the same literal passed to the update call below; the two
            // must be edited together or the recorded and shown texts will differ.
            StoreStringBeamStress("Generating Visual for Beam Bending Stiffness");
            // Inside a Checked event, IsChecked is already true, so the update receives the new
            // state and builds the visual with the bending stiffness legend and type.
            UpdateBeamStressesAndStiffness(_legendBendingStiffness, "Generating Visual for Beam Bending Stiffness",
                BendingStiffnessButtonMenu.IsChecked, TypeOfStress.BendingStiffness);
        }

        /// <summary>
        /// Runs when the stiffness item is cleared, whether by the user or by another handler's
        /// clearing step.
        /// </summary>
        private void BendingStiffnessButtonMenu_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // The arguments match the Checked handler, but IsChecked is now false, so the update
            // call is expected to remove the visual rather than draw it.
            UpdateBeamStressesAndStiffness(_legendBendingStiffness, "Generating Visual for Beam Bending Stiffness",
                BendingStiffnessButtonMenu.IsChecked, TypeOfStress.BendingStiffness);
        }

        /// <summary>
        /// Bending stiffness about Y; same steps as the plain stiffness handler with the Y legend
        /// and type.
        /// </summary>
        private void BendingStiffnessYButtonMenu_Checked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // Same rule as for plain stiffness: element and displacement items are cleared only
            // when RbDiagsNMV is exactly unchecked.
            if (RbDiagsNMV.IsChecked == false)
            {
                UnCheckElements();
                UnCheckDisplacements();
                if (codeVersion == "ZENVOLIN")
                    UnCheckBSTemp();
            }
            // If clearing the other beam items raises their Unchecked handlers, those run their
            // own update calls before this handler reaches its update below.
            UnCheckAllBeamStressesExcept(sender);
            UnCheckTrussStresses();
            // The stored text and the message passed next must stay the same literal.
            StoreStringBeamStress("Generating Visual for Beam Bending Stiffness Y");
            // The Y legend and TypeOfStress.BendingStiffnessY go together; pairing a legend with
            // another type would label the plot wrongly.
            UpdateBeamStressesAndStiffness(_legendBendingStiffnessY, "Generating Visual for Beam Bending Stiffness Y",
           BendingStiffnessYButtonMenu.IsChecked, TypeOfStress.BendingStiffnessY);
        }

        /// <summary>
        /// Removes the Y stiffness visual; IsChecked is false when this event fires.
        /// </summary>
        private void BendingStiffnessYButtonMenu_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;

            // Same call as in the Checked handler, so the update method alone decides, from the
            // state, whether to draw or remove.
            UpdateBeamStressesAndStiffness(_legendBendingStiffnessY, "Generating Visual for Beam Bending Stiffness Y",
           BendingStiffnessYButtonMenu.IsChecked, TypeOfStress.BendingStiffnessY);
        }

        /// <summary>
        /// Bending stiffness about Z; unlike the other beam handlers, it goes straight to clearing
        /// beam and truss items and never touches element, displacement or the items cleared by
        /// UnCheckBSTemp.
        /// </summary>
        private void BendingStiffnessZButtonMenu_Checked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // Keeps only the Z stiffness item checked among the beam stresses.
            UnCheckAllBeamStressesExcept(sender);
            UnCheckTrussStresses();
            // The progress text is recorded before the update call that shows it.
            StoreStringBeamStress("Generating Visual for Beam Bending Stiffness Z");
            // Uses the Z legend and TypeOfStress.BendingStiffnessZ together.
            UpdateBeamStressesAndStiffness(_legendBendingStiffnessZ, "Generating Visual for Beam Bending Stiffness Z",
           BendingStiffnessZButtonMenu.IsChecked, TypeOfStress.BendingStiffnessZ);
        }

        /// <summary>
        /// Clears the Z stiffness visual when the item is unchecked.
        /// </summary>
        private void BendingStiffnessZButtonMenu_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // IsChecked is false here, so the same update call takes its removal path.
            UpdateBeamStressesAndStiffness(_legendBendingStiffnessZ, "Generating Visual for Beam Bending Stiffness Z",
           BendingStiffnessZButtonMenu.IsChecked, TypeOfStress.BendingStiffnessZ);
        }

        /// <summary>
        /// Beam axial force Nx; it clears beam items but calls no truss clearing, so a truss result
        /// can stay selected.
        /// </summary>
        private void AxialForceNxButtonMenu_Checked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // Element and displacement items are cleared only when RbDiagsNMV is exactly
            // unchecked.
            if (RbDiagsNMV.IsChecked == false)
            {
                UnCheckElements();
                UnCheckDisplacements();
                if (codeVersion == "ZENVOLIN")
                    UnCheckBSTemp();
            }
            // sender keeps this axial force item checked while the other beam results are cleared.
            UnCheckAllBeamStressesExcept(sender);
            // Must match the message passed to the update call below.
            StoreStringBeamStress("Generating Visual for Beam Axial Force Nx");
            // TypeOfStress.AxialForce and the Nx legend pair this item with its plot.
            UpdateBeamStressesAndStiffness(_legendAxialForceNx, "Generating Visual for Beam Axial Force Nx",
                AxialForceNxButtonMenu.IsChecked, TypeOfStress.AxialForce);
        }

        /// <summary>
        /// Removes the beam axial force visual; only the guard can stop it.
        /// </summary>
        private void AxialForceNxButtonMenu_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // The false IsChecked state tells the update call to remove rather than draw.
            UpdateBeamStressesAndStiffness(_legendAxialForceNx, "Generating Visual for Beam Axial Force Nx",
                AxialForceNxButtonMenu.IsChecked, TypeOfStress.AxialForce);
        }

        /// <summary>
        /// Beam bending moment Mw; same clearing sequence as the stiffness handlers.
        /// </summary>
        private void BendingMomentMwButtonMenu_Checked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // The block runs only for an exact false state of RbDiagsNMV.
            if (RbDiagsNMV.IsChecked == false)
            {
                UnCheckElements();
                UnCheckDisplacements();
                if (codeVersion == "ZENVOLIN")
                    UnCheckBSTemp();
            }
            // Other beam items are cleared before the update so that only one beam result visual
            // remains.
            UnCheckAllBeamStressesExcept(sender);
            UnCheckTrussStresses();
            // Recorded text equals the message passed to the update call.
            StoreStringBeamStress("Generating Visual for Beam Bending Moment Mw");
            // TypeOfStress.BendingMw goes with the Mw legend.
            UpdateBeamStressesAndStiffness(_legendBendingMomentMw, "Generating Visual for Beam Bending Moment Mw",
           BendingMomentMwButtonMenu.IsChecked, TypeOfStress.BendingMw);
        }

        /// <summary>
        /// Removes the Mw visual when the item is unchecked.
        /// </summary>
        private void BendingMomentMwButtonMenu_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // Same call as on check; the false state makes the update call remove.
            UpdateBeamStressesAndStiffness(_legendBendingMomentMw, "Generating Visual for Beam Bending Moment Mw",
           BendingMomentMwButtonMenu.IsChecked, TypeOfStress.BendingMw);
        }

        /// <summary>
        /// Beam bending moment My; same steps as Mw with its own legend and type.
        /// </summary>
        private void BendingMomentMyButtonMenu_Checked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // Element and displacement clearing depends on RbDiagsNMV being exactly false.
            if (RbDiagsNMV.IsChecked == false)
            {
                UnCheckElements();
                UnCheckDisplacements();
                if (codeVersion == "ZENVOLIN")
                    UnCheckBSTemp();
            }
            // Beam items other than this one are cleared first.
            UnCheckAllBeamStressesExcept(sender);
            UnCheckTrussStresses();
            // The stored text and the update message are the same literal.
            StoreStringBeamStress("Generating Visual for Beam Bending Moment My");
            // TypeOfStress.BendingMy pairs with the My legend.
            UpdateBeamStressesAndStiffness(_legendBendingMomentMy, "Generating Visual for Beam Bending Moment My",
               BendingMomentMyButtonMenu.IsChecked, TypeOfStress.BendingMy);
        }

        /// <summary>
        /// Clears the My visual.
        /// </summary>
        private void BendingMomentMyButtonMenu_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // IsChecked is false at this point, so this call takes the removal path.
            UpdateBeamStressesAndStiffness(_legendBendingMomentMy, "Generating Visual for Beam Bending Moment My",
               BendingMomentMyButtonMenu.IsChecked, TypeOfStress.BendingMy);
        }

        /// <summary>
        /// Beam bending moment Mz; follows the same order as the other moment handlers.
        /// </summary>
        private void BendingMomentMzButtonMenu_Checked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // Runs only when RbDiagsNMV is exactly unchecked.
            if (RbDiagsNMV.IsChecked == false)
            {
                UnCheckElements();
                UnCheckDisplacements();
                if (codeVersion == "ZENVOLIN")
                    UnCheckBSTemp();
            }
            // Keeps only the Mz item checked among the beam stresses.
            UnCheckAllBeamStressesExcept(sender);
            UnCheckTrussStresses();
            // Must match the message in the following update call.
            StoreStringBeamStress("Generating Visual for Beam Bending Moment Mz");
            // TypeOfStress.BendingMz pairs with the Mz legend.
            UpdateBeamStressesAndStiffness(_legendBendingMomentMz, "Generating Visual for Beam Bending Moment Mz",
               BendingMomentMzButtonMenu.IsChecked, TypeOfStress.BendingMz);
        }

        /// <summary>
        /// Removes the Mz visual when the item is cleared.
        /// </summary>
        private void BendingMomentMzButtonMenu_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // Same arguments as on check; the state decides between drawing and removing.
            UpdateBeamStressesAndStiffness(_legendBendingMomentMz, "Generating Visual for Beam Bending Moment Mz",
               BendingMomentMzButtonMenu.IsChecked, TypeOfStress.BendingMz);
        }

        /// <summary>
        /// Beam shear force Vy; same clearing sequence as the beam moment handlers.
        /// </summary>
        private void ShearForceVyButtonMenu_Checked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // Element and displacement items are cleared only for an exact false state.
            if (RbDiagsNMV.IsChecked == false)
            {
                UnCheckElements();
                UnCheckDisplacements();
                if (codeVersion == "ZENVOLIN")
                    UnCheckBSTemp();
            }
            // Other beam stress items are cleared before this one is drawn.
            UnCheckAllBeamStressesExcept(sender);
            UnCheckTrussStresses();
            // The recorded text is the same literal passed to the update call.
            StoreStringBeamStress("Generating Visual for Beam Shear Force Vy");
            // TypeOfStress.ShearVy pairs with the Vy legend.
            UpdateBeamStressesAndStiffness(_legendShearForceVy, "Generating Visual for Beam Shear Force Vy",
               ShearForceVyButtonMenu.IsChecked, TypeOfStress.ShearVy);
        }

        /// <summary>
        /// Clears the Vy visual on uncheck.
        /// </summary>
        private void ShearForceVyButtonMenu_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // The false IsChecked passed here makes this call remove the visual.
            UpdateBeamStressesAndStiffness(_legendShearForceVy, "Generating Visual for Beam Shear Force Vy",
               ShearForceVyButtonMenu.IsChecked, TypeOfStress.ShearVy);
        }

        /// <summary>
        /// Beam shear force Vz; same steps as Vy with the Vz legend and type.
        /// </summary>
        private void ShearForceVzButtonMenu_Checked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // Runs only when RbDiagsNMV is exactly unchecked.
            if (RbDiagsNMV.IsChecked == false)
            {
                UnCheckElements();
                UnCheckDisplacements();
                if (codeVersion == "ZENVOLIN")
                    UnCheckBSTemp();
            }
            // Keeps only the Vz item checked among the beam stresses.
            UnCheckAllBeamStressesExcept(sender);
            UnCheckTrussStresses();
            // Must stay the same literal as the update message below.
            StoreStringBeamStress("Generating Visual for Beam Shear Force Vz");
            // TypeOfStress.ShearVz pairs with the Vz legend.
            UpdateBeamStressesAndStiffness(_legendShearForceVz, "Generating Visual for Beam Shear Force Vz",
               ShearForceVzButtonMenu.IsChecked, TypeOfStress.ShearVz);
        }

        /// <summary>
        /// Removes the Vz visual when the item is unchecked.
        /// </summary>
        private void ShearForceVzButtonMenu_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // Same call as on check; the state now false selects removal.
            UpdateBeamStressesAndStiffness(_legendShearForceVz, "Generating Visual for Beam Shear Force Vz",
               ShearForceVzButtonMenu.IsChecked, TypeOfStress.ShearVz);
        }

        /// <summary>
        /// Spring axial force Nx; springs use their own clearing and update methods and record no
        /// progress text in this handler.
        /// </summary>
        private void SpringAxialForceNxButtonMenu_Checked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // Element and displacement items are cleared only for an exact false state of
            // RbDiagsNMV.
            if (RbDiagsNMV.IsChecked == false)
            {
                UnCheckElements();
                UnCheckDisplacements();
                if (codeVersion == "ZENVOLIN")
                    UnCheckBSTemp();
            }
            // sender keeps this spring item checked while the other spring and spring stress items
            // are cleared.
            UnCheckAllSpringAndSpringStressesExcept(sender);
            // Truss stress items are cleared as well before the spring visual is drawn.
            UnCheckTrussStresses();
            // Takes no arguments, so it works from menu state rather than a state passed in by
            // this handler.
            UpdateSpringAxialForceNx();

        }

        /// <summary>
        /// Spring axial force uncheck, guarded the same way as the Checked handler.
        /// </summary>
        private void SpringAxialForceNxButtonMenu_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // Same call as on check; it must handle both a checked and an unchecked item.
            UpdateSpringAxialForceNx();
        }

        /// <summary>
        /// Spring pressure Nx; same sequence as spring axial force with its own update method.
        /// </summary>
        private void SpringPressureNxButtonMenu_Checked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // Runs only when RbDiagsNMV is exactly unchecked.
            if (RbDiagsNMV.IsChecked == false)
            {
                UnCheckElements();
                UnCheckDisplacements();
                if (codeVersion == "ZENVOLIN")
                    UnCheckBSTemp();
            }
            // Keeps only this item checked among springs and spring stresses.
            UnCheckAllSpringAndSpringStressesExcept(sender);
            // Clears truss stress items before the spring pressure visual is drawn.
            UnCheckTrussStresses();
            // Works from menu state; it receives no IsChecked argument.
            UpdateSpringPressureNx();
        }

        /// <summary>
        /// Spring pressure uncheck, guarded like the Checked handler.
        /// </summary>
        private void SpringPressureNxButtonMenu_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // Same parameterless update as on check, so it must cope with the item now being
            // cleared.
            UpdateSpringPressureNx();
        }

        /// <summary>
        /// Truss axial force Nx; it clears beam results but leaves truss items alone.
        /// </summary>
        private void TrussAxialForceNxButtonMenu_Checked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // Element and displacement items are cleared only for an exact false state.
            if (RbDiagsNMV.IsChecked == false)
            {
                UnCheckElements();
                UnCheckDisplacements();
                if (codeVersion == "ZENVOLIN")
                    UnCheckBSTemp();
            }
            // Passing AxialForceNxButtonMenu instead of sender spares the beam axial force item,
            // so beam and truss axial force can stay selected together while every other beam
            // stress is cleared.
            UnCheckAllBeamStressesExcept(AxialForceNxButtonMenu);
            // Parameterless update; it reads the truss selection from menu state.
            UpdateTrussAxialForceNx();
        }

        /// <summary>
        /// Truss axial force uncheck, guarded like the Checked handler.
        /// </summary>
        private void TrussAxialForceNxButtonMenu_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // Same update as on check; it must handle the cleared item.
            UpdateTrussAxialForceNx();
        }

        /// <summary>
        /// Shell membrane force Nx; the template for the shell force and moment handlers, which use
        /// the paintable path instead of the beam clearing methods.
        /// </summary>
        private void MembraneForceNxButtonMenu_Checked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // Set before the other steps, so any code run during clearing or the update sees that
            // a paintable result is being plotted.
            PlottingPaintableResults = true;
            // Clears every other paintable item except the one that raised this event.
            UncheckAllPaintablesExcept(sender);
            // The shared TypeStress field is set before the update, so code reading it during the
            // update sees Nx.
            TypeStress = TypeOfStress.StressNx;
            // The shell progress text is recorded with its own store method and equals the update
            // message.
            StoreStringShellFM("Generating Visual for Shell Membrane Force Nx");
            // TypeOfStress.StressNx is both stored in TypeStress and passed here; the two must
            // stay equal.
            UpdateShellForcesAndMoments(_legendMembraneForceNx, "Generating Visual for Shell Membrane Force Nx",
               MembraneForceNxButtonMenu.IsChecked, TypeOfStress.StressNx);
        }

        /// <summary>
        /// Membrane Nx uncheck; PlottingPaintableResults is left as it is.
        /// </summary>
        private void MembraneForceNxButtonMenu_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // Resetting TypeStress to None before the update means no shell stress is recorded as
            // active when the visual is removed.
            TypeStress = TypeOfStress.None;
            // The false IsChecked makes this call take its removal path.
            UpdateShellForcesAndMoments(_legendMembraneForceNx, "Generating Visual for Shell Membrane Force Nx",
               MembraneForceNxButtonMenu.IsChecked, TypeOfStress.StressNx);
        }

        /// <summary>
        /// Membrane force Ny; same order as Nx: flag, clearing, type, text, update.
        /// </summary>
        private void MembraneForceNyButtonMenu_Checked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // Marks paintable plotting before the other paintables are cleared.
            PlottingPaintableResults = true;
            // Only the Ny item stays checked among the paintables.
            UncheckAllPaintablesExcept(sender);
            // TypeStress must be set before the update call below.
            TypeStress = TypeOfStress.StressNy;
            // Must match the update message.
            StoreStringShellFM("Generating Visual for Shell Membrane Force Ny");
            // StressNy here must match the value just stored in TypeStress.
            UpdateShellForcesAndMoments(_legendMembraneForceNy, "Generating Visual for Shell Membrane Force Ny",
               MembraneForceNyButtonMenu.IsChecked, TypeOfStress.StressNy);
        }

        /// <summary>
        /// Membrane Ny uncheck.
        /// </summary>
        private void MembraneForceNyButtonMenu_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // Clears the active shell type before removal.
            TypeStress = TypeOfStress.None;
            // IsChecked is false, so this call removes the Ny visual.
            UpdateShellForcesAndMoments(_legendMembraneForceNy, "Generating Visual for Shell Membrane Force Ny",
               MembraneForceNyButtonMenu.IsChecked, TypeOfStress.StressNy);
        }

        /// <summary>
        /// Membrane force Nxy; same sequence as the other membrane handlers.
        /// </summary>
        private void MembraneForceNxyButtonMenu_Checked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // Marks paintable plotting first.
            PlottingPaintableResults = true;
            // Leaves only this paintable item checked.
            UncheckAllPaintablesExcept(sender);
            // Stored before the update, which may read it.
            TypeStress = TypeOfStress.StressNxy;
            // Recorded text equals the update message.
            StoreStringShellFM("Generating Visual for Shell Membrane Force Nxy");
            // StressNxy here must equal the value stored in TypeStress.
            UpdateShellForcesAndMoments(_legendMembraneForceNxy, "Generating Visual for Shell Membrane Force Nxy",
               MembraneForceNxyButtonMenu.IsChecked, TypeOfStress.StressNxy);
        }

        /// <summary>
        /// Membrane Nxy uncheck.
        /// </summary>
        private void MembraneForceNxyButtonMenu_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // Resets the shared type before the visual is removed.
            TypeStress = TypeOfStress.None;
            // The false state selects removal.
            UpdateShellForcesAndMoments(_legendMembraneForceNxy, "Generating Visual for Shell Membrane Force Nxy",
               MembraneForceNxyButtonMenu.IsChecked, TypeOfStress.StressNxy);
        }

        /// <summary>
        /// Membrane force N1; same sequence with the N1 legend and type.
        /// </summary>
        private void MembraneForceN1ButtonMenu_Checked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // Marks paintable plotting first.
            PlottingPaintableResults = true;
            // Only the N1 item stays checked among the paintables.
            UncheckAllPaintablesExcept(sender);
            // Set before the update call.
            TypeStress = TypeOfStress.StressN1;
            // Must match the update message.
            StoreStringShellFM("Generating Visual for Shell Membrane Force N1");
            // StressN1 here must equal TypeStress.
            UpdateShellForcesAndMoments(_legendMembraneForceN1, "Generating Visual for Shell Membrane Force N1",
               MembraneForceN1ButtonMenu.IsChecked, TypeOfStress.StressN1);
        }

        /// <summary>
        /// Membrane N1 uncheck.
        /// </summary>
        private void MembraneForceN1ButtonMenu_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // No shell stress stays active during removal.
            TypeStress = TypeOfStress.None;
            // IsChecked is false, so the N1 visual is removed.
            UpdateShellForcesAndMoments(_legendMembraneForceN1, "Generating Visual for Shell Membrane Force N1",
               MembraneForceN1ButtonMenu.IsChecked, TypeOfStress.StressN1);
        }

        /// <summary>
        /// Membrane force N2; same sequence with the N2 legend and type.
        /// </summary>
        private void MembraneForceN2ButtonMenu_Checked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // Marks paintable plotting first.
            PlottingPaintableResults = true;
            // Clears every paintable except this one.
            UncheckAllPaintablesExcept(sender);
            // Set before the update, like the other shell handlers.
            TypeStress = TypeOfStress.StressN2;
            // Recorded text equals the update message.
            StoreStringShellFM("Generating Visual for Shell Membrane Force N2");
            // StressN2 here must equal TypeStress.
            UpdateShellForcesAndMoments(_legendMembraneForceN2, "Generating Visual for Shell Membrane Force N2",
               MembraneForceN2ButtonMenu.IsChecked, TypeOfStress.StressN2);
        }

        /// <summary>
        /// Membrane N2 uncheck.
        /// </summary>
        private void MembraneForceN2ButtonMenu_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // Resets the shared type before removal.
            TypeStress = TypeOfStress.None;
            // The false state selects removal of the N2 visual.
            UpdateShellForcesAndMoments(_legendMembraneForceN2, "Generating Visual for Shell Membrane Force N2",
               MembraneForceN2ButtonMenu.IsChecked, TypeOfStress.StressN2);
        }

        /// <summary>
        /// Membrane forces N1N2 as a single result with its own legend.
        /// </summary>
        private void MembraneForceN1N2ButtonMenu_Checked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // Marks paintable plotting first.
            PlottingPaintableResults = true;
            // Only this item stays checked among the paintables.
            UncheckAllPaintablesExcept(sender);
            // Stored before the update call.
            TypeStress = TypeOfStress.StressN1N2;
            // Must match the update message.
            StoreStringShellFM("Generating Visual for Shell Membrane Force N1N2");
            // StressN1N2 here must equal TypeStress.
            UpdateShellForcesAndMoments(_legendMembraneForceN1N2, "Generating Visual for Shell Membrane Force N1N2",
               MembraneForceN1N2ButtonMenu.IsChecked, TypeOfStress.StressN1N2);
        }

        /// <summary>
        /// N1N2 uncheck.
        /// </summary>
        private void MembraneForceN1N2ButtonMenu_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // No shell stress remains active once this result is cleared.
            TypeStress = TypeOfStress.None;
            // IsChecked is false, so the visual is removed.
            UpdateShellForcesAndMoments(_legendMembraneForceN1N2, "Generating Visual for Shell Membrane Force N1N2",
               MembraneForceN1N2ButtonMenu.IsChecked, TypeOfStress.StressN1N2);
        }

        /// <summary>
        /// Shell bending Mx; same steps as the membrane handlers, with the moment legends and
        /// types.
        /// </summary>
        private void BendingForceMxButtonMenu_Checked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // Marks paintable plotting first.
            PlottingPaintableResults = true;
            // Clears every paintable except Mx.
            UncheckAllPaintablesExcept(sender);
            // Set before the update so that it reads Mx.
            TypeStress = TypeOfStress.StressMx;
            // Recorded text equals the update message.
            StoreStringShellFM("Generating Visual for Shell Bending Force Mx");
            // StressMx here must equal TypeStress.
            UpdateShellForcesAndMoments(_legendBendingForceMx, "Generating Visual for Shell Bending Force Mx",
               BendingForceMxButtonMenu.IsChecked, TypeOfStress.StressMx);
        }

        /// <summary>
        /// Shell bending Mx uncheck.
        /// </summary>
        private void BendingForceMxButtonMenu_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // Resets the shared type before the visual is removed.
            TypeStress = TypeOfStress.None;
            // The false state selects removal.
            UpdateShellForcesAndMoments(_legendBendingForceMx, "Generating Visual for Shell Bending Force Mx",
               BendingForceMxButtonMenu.IsChecked, TypeOfStress.StressMx);
        }

        /// <summary>
        /// Shell bending My; same steps as Mx.
        /// </summary>
        private void BendingForceMyButtonMenu_Checked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // Marks paintable plotting first.
            PlottingPaintableResults = true;
            // Only the My item stays checked among the paintables.
            UncheckAllPaintablesExcept(sender);
            // Stored before the update call.
            TypeStress = TypeOfStress.StressMy;
            // Must match the update message.
            StoreStringShellFM("Generating Visual for Shell Bending Force My");
            // StressMy here must equal TypeStress.
            UpdateShellForcesAndMoments(_legendBendingForceMy, "Generating Visual for Shell Bending Force My",
               BendingForceMyButtonMenu.IsChecked, TypeOfStress.StressMy);
        }

        /// <summary>
        /// Shell bending My uncheck.
        /// </summary>
        private void BendingForceMyButtonMenu_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // No shell stress stays active during removal.
            TypeStress = TypeOfStress.None;
            // IsChecked is false, so the My visual is removed.
            UpdateShellForcesAndMoments(_legendBendingForceMy, "Generating Visual for Shell Bending Force My",
               BendingForceMyButtonMenu.IsChecked, TypeOfStress.StressMy);
        }

        /// <summary>
        /// Shell bending Mxy; same steps with its own legend and type.
        /// </summary>
        private void BendingForceMxyButtonMenu_Checked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // Marks paintable plotting first.
            PlottingPaintableResults = true;
            // Clears every paintable except Mxy.
            UncheckAllPaintablesExcept(sender);
            // Set before the update call.
            TypeStress = TypeOfStress.StressMxy;
            // Recorded text equals the update message.
            StoreStringShellFM("Generating Visual for Shell Bending Force Mxy");
            // StressMxy here must equal TypeStress.
            UpdateShellForcesAndMoments(_legendBendingForceMxy, "Generating Visual for Shell Bending Force Mxy",
               BendingForceMxyButtonMenu.IsChecked, TypeOfStress.StressMxy);
        }

        /// <summary>
        /// Shell bending Mxy uncheck.
        /// </summary>
        private void BendingForceMxyButtonMenu_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // Resets the shared type before removal.
            TypeStress = TypeOfStress.None;
            // The false state selects removal.
            UpdateShellForcesAndMoments(_legendBendingForceMxy, "Generating Visual for Shell Bending Force Mxy",
               BendingForceMxyButtonMenu.IsChecked, TypeOfStress.StressMxy);
        }

        /// <summary>
        /// Shell bending M1; same steps as the other moment handlers.
        /// </summary>
        private void BendingForceM1ButtonMenu_Checked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // Marks paintable plotting first.
            PlottingPaintableResults = true;
            // Only the M1 item stays checked among the paintables.
            UncheckAllPaintablesExcept(sender);
            // Stored before the update call.
            TypeStress = TypeOfStress.StressM1;
            // Must match the update message.
            StoreStringShellFM("Generating Visual for Shell Bending Force M1");
            // StressM1 here must equal TypeStress.
            UpdateShellForcesAndMoments(_legendBendingForceM1, "Generating Visual for Shell Bending Force M1",
               BendingForceM1ButtonMenu.IsChecked, TypeOfStress.StressM1);
        }

        /// <summary>
        /// Shell bending M1 uncheck.
        /// </summary>
        private void BendingForceM1ButtonMenu_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // No shell stress stays active during removal.
            TypeStress = TypeOfStress.None;
            // IsChecked is false, so the M1 visual is removed.
            UpdateShellForcesAndMoments(_legendBendingForceM1, "Generating Visual for Shell Bending Force M1",
               BendingForceM1ButtonMenu.IsChecked, TypeOfStress.StressM1);
        }

        /// <summary>
        /// Shell bending M2; same steps with the M2 legend and type.
        /// </summary>
        private void BendingForceM2ButtonMenu_Checked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // Marks paintable plotting first.
            PlottingPaintableResults = true;
            // Clears every paintable except M2.
            UncheckAllPaintablesExcept(sender);
            // Set before the update call.
            TypeStress = TypeOfStress.StressM2;
            // Recorded text equals the update message.
            StoreStringShellFM("Generating Visual for Shell Bending Force M2");
            // StressM2 here must equal TypeStress.
            UpdateShellForcesAndMoments(_legendBendingForceM2, "Generating Visual for Shell Bending Force M2",
               BendingForceM2ButtonMenu.IsChecked, TypeOfStress.StressM2);
        }

        /// <summary>
        /// Shell bending M2 uncheck.
        /// </summary>
        private void BendingForceM2ButtonMenu_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // Resets the shared type before removal.
            TypeStress = TypeOfStress.None;
            // The false state selects removal.
            UpdateShellForcesAndMoments(_legendBendingForceM2, "Generating Visual for Shell Bending Force M2",
               BendingForceM2ButtonMenu.IsChecked, TypeOfStress.StressM2);
        }

        /// <summary>
        /// Shell bending M1M2 as a single result with its own legend.
        /// </summary>
        private void BendingForceM1M2ButtonMenu_Checked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // Marks paintable plotting first.
            PlottingPaintableResults = true;
            // Only this item stays checked among the paintables.
            UncheckAllPaintablesExcept(sender);
            // Stored before the update call.
            TypeStress = TypeOfStress.StressM1M2;
            // Must match the update message.
            StoreStringShellFM("Generating Visual for Shell Bending Force M1M2");
            // StressM1M2 here must equal TypeStress.
            UpdateShellForcesAndMoments(_legendBendingForceM1M2, "Generating Visual for Shell Bending Force M1M2",
               BendingForceM1M2ButtonMenu.IsChecked, TypeOfStress.StressM1M2);
        }

        /// <summary>
        /// M1M2 uncheck.
        /// </summary>
        private void BendingForceM1M2ButtonMenu_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // No shell stress remains active once this result is cleared.
            TypeStress = TypeOfStress.None;
            // IsChecked is false, so the visual is removed.
            UpdateShellForcesAndMoments(_legendBendingForceM1M2, "Generating Visual for Shell Bending Force M1M2",
               BendingForceM1M2ButtonMenu.IsChecked, TypeOfStress.StressM1M2);
        }

        /// <summary>
        /// Mean strain X from the NGSSD results; this group keeps its choice in TypeNGSSD and all
        /// of its items share the single _legendNGSA legend.
        /// </summary>
        private void NGSSDEpsXMeanButtonMenu_Checked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // Marks paintable plotting, as the shell force handlers do.
            PlottingPaintableResults = true;
            // NGSSD items are paintables, so checking one clears shell force and moment items too.
            UncheckAllPaintablesExcept(sender);
            // TypeNGSSD is set before the update call, so code reading it during the update sees
            // EpsXMean.
            TypeNGSSD = TypeOfNGSSD.EpsXMean;
            // Uses the NGSSD store method; its text must match the update message.
            StoreStringShellNGSSD("Generating Visual for Mean Strains X");
            // All NGSSD handlers pass the same legend object, so only the TypeOfNGSSD value tells
            // the plots apart.
            UpdateShellNGSSD(_legendNGSA, "Generating Visual for Mean Strains X",
               NGSSDEpsXMeanButtonMenu.IsChecked, TypeOfNGSSD.EpsXMean);
        }

        /// <summary>
        /// Mean strain X uncheck; unlike the shell force handlers, this one records the progress
        /// text again.
        /// </summary>
        private void NGSSDEpsXMeanButtonMenu_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // Resetting TypeNGSSD to None before the update leaves no NGSSD result active during
            // removal.
            TypeNGSSD = TypeOfNGSSD.None;
            // The text is recorded on uncheck as well, with the same literal as on check.
            StoreStringShellNGSSD("Generating Visual for Mean Strains X");
            // IsChecked is false, so this call takes the removal path for the shared legend.
            UpdateShellNGSSD(_legendNGSA, "Generating Visual for Mean Strains X",
               NGSSDEpsXMeanButtonMenu.IsChecked, TypeOfNGSSD.EpsXMean);
        }

        /// <summary>
        /// Maximum tension strain X; same steps as mean strain X.
        /// </summary>
        private void NGSSDEpsXMaxButtonMenu_Checked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // Marks paintable plotting first.
            PlottingPaintableResults = true;
            // Only this item stays checked among the paintables.
            UncheckAllPaintablesExcept(sender);
            // Stored before the update call.
            TypeNGSSD = TypeOfNGSSD.EpsXMax;
            // Must match the update message.
            StoreStringShellNGSSD("Generating Visual for Max Tension Strains X");
            // EpsXMax here must equal the value stored in TypeNGSSD.
            UpdateShellNGSSD(_legendNGSA, "Generating Visual for Max Tension Strains X",
               NGSSDEpsXMaxButtonMenu.IsChecked, TypeOfNGSSD.EpsXMax);
        }

        /// <summary>
        /// Maximum tension strain X uncheck.
        /// </summary>
        private void NGSSDEpsXMaxButtonMenu_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // Resets the shared NGSSD type before removal.
            TypeNGSSD = TypeOfNGSSD.None;
            // Records the same text as on check.
            StoreStringShellNGSSD("Generating Visual for Max Tension Strains X");
            // The false state selects removal.
            UpdateShellNGSSD(_legendNGSA, "Generating Visual for Max Tension Strains X",
               NGSSDEpsXMaxButtonMenu.IsChecked, TypeOfNGSSD.EpsXMax);
        }

        /// <summary>
        /// Maximum compression strain X; same steps with TypeOfNGSSD.EpsXMin.
        /// </summary>
        private void NGSSDEpsXMinButtonMenu_Checked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // Marks paintable plotting first.
            PlottingPaintableResults = true;
            // Clears every paintable except this one.
            UncheckAllPaintablesExcept(sender);
            // Stored before the update call.
            TypeNGSSD = TypeOfNGSSD.EpsXMin;
            // Must match the update message.
            StoreStringShellNGSSD("Generating Visual for Max Compression Strains X");
            // EpsXMin here must equal TypeNGSSD.
            UpdateShellNGSSD(_legendNGSA, "Generating Visual for Max Compression Strains X",
               NGSSDEpsXMinButtonMenu.IsChecked, TypeOfNGSSD.EpsXMin);
        }

        /// <summary>
        /// Maximum compression strain X uncheck.
        /// </summary>
        private void NGSSDEpsXMinButtonMenu_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // No NGSSD result stays active during removal.
            TypeNGSSD = TypeOfNGSSD.None;
            // Records the same text as on check.
            StoreStringShellNGSSD("Generating Visual for Max Compression Strains X");
            // IsChecked is false, so the visual is removed.
            UpdateShellNGSSD(_legendNGSA, "Generating Visual for Max Compression Strains X",
               NGSSDEpsXMinButtonMenu.IsChecked, TypeOfNGSSD.EpsXMin);
        }

        /// <summary>
        /// Mean strain Y; same steps as mean strain X with TypeOfNGSSD.EpsYMean.
        /// </summary>
        private void NGSSDEpsYMeanButtonMenu_Checked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None)
                return;
            // Marks paintable plotting first.
            PlottingPaintableResults = true;
            // Only the mean strain Y item stays checked among the paintables.
            UncheckAllPaintablesExcept(sender);
            // Stored before the update call.
            TypeNGSSD = TypeOfNGSSD.EpsYMean;
            // Must match the update message.
            StoreStringShellNGSSD("Generating Visual for Mean Strains Y");
            // EpsYMean here must equal the value stored in TypeNGSSD, and the shared legend is
            // reused.
            UpdateShellNGSSD(_legendNGSA, "Generating Visual for Mean Strains Y",
               NGSSDEpsYMeanButtonMenu.IsChecked, TypeOfNGSSD.EpsYMean);
        }
    }
}
