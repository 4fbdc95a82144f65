/*
 * Handles the Checked and Unchecked events of the menu items that pick which nonlinear geometry
 * shell result is painted. The results are strains, stresses, tension and compression damage,
 * accumulated plastic damage, and shell rebar strains and stresses, shown as mean, max and in some
 * groups min. Every handler first returns when formActive is false or TypeScenario is
 * Scenario.None. A Checked handler sets PlottingPaintableResults, clears the other paintable items
 * through UncheckAllPaintablesExcept, records its TypeOfNGSSD in TypeNGSSD, then passes one
 * message to StoreStringShellNGSSD and UpdateShellNGSSD. An Unchecked handler resets TypeNGSSD to
 * None and makes the same two calls; the legend follows the family: _legendNGSA for strains,
 * _legendNGSE for stresses and _legendNGDA for damage.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows;
using System.Windows.Media;
using System.Windows.Forms;
using Diamond.Common;
using Diamond.Library;

//---------------------------------------------------------
//
//     Functions for results of strains, stresses and damage
//     in the nonlinear geometry shell
//
//---------------------------------------------------------


namespace Diamond
{
    public partial class MainWindow
    {
        // How results of the nonlinear geometry shell are displayed in the Menu
        private void NGSSDEpsYMeanButtonMenu_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            // Returns before touching any state when the window is not active or TypeScenario is
            // Scenario.None. Toggling the item in those states leaves TypeNGSSD, the stored string
            // and the display as they were.
            if (!formActive || TypeScenario == Scenario.None) return;

            // Turning the item off clears the selection to None, yet the message and the
            // TypeOfNGSSD passed below still name EpsYMean. UpdateShellNGSSD therefore receives
            // both the result that was turned off and the item's IsChecked, which reads false
            // inside an Unchecked event.
            TypeNGSSD = TypeOfNGSSD.None;
            StoreStringShellNGSSD("Generating Visual for Mean Strains Y");
            // _legendNGSA is the legend passed by every strain handler in this file, the shell
            // rebar strain items included. Stress items pass _legendNGSE, and damage items pass
            // _legendNGDA.
            UpdateShellNGSSD(_legendNGSA, "Generating Visual for Mean Strains Y", NGSSDEpsYMeanButtonMenu.IsChecked, TypeOfNGSSD.EpsYMean);
        }
        /// <summary>
        /// Selects max tension strain Y. The order of the steps below is the one every Checked
        /// handler in this file follows: guard, flag, clear the others, assign the type, store the
        /// message, update.
        /// </summary>
        private void NGSSDEpsYMaxButtonMenu_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;

            // Set before the other items are cleared, so the flag is already true while any
            // Unchecked handler raised by that clearing runs. The Unchecked handlers here never
            // write this flag, so it stays true after an item is turned off.
            PlottingPaintableResults = true;

            // Leaves the sender as the only checked paintable item. If this raises the other
            // items' Unchecked handlers, each of them writes TypeOfNGSSD.None to TypeNGSSD, which
            // is why the new type is assigned only after this call.
            UncheckAllPaintablesExcept(sender);

            TypeNGSSD = TypeOfNGSSD.EpsYMax;
            // The same literal goes to StoreStringShellNGSSD and to UpdateShellNGSSD. When a label
            // is edited, change both copies so they stay identical.
            StoreStringShellNGSSD("Generating Visual for Max Tension Strains Y");
            // IsChecked is the menu item's nullable bool. Inside a Checked event it reads true, so
            // the update receives true together with EpsYMax and _legendNGSA.
            UpdateShellNGSSD(_legendNGSA, "Generating Visual for Max Tension Strains Y", NGSSDEpsYMaxButtonMenu.IsChecked, TypeOfNGSSD.EpsYMax);
        }
        private void NGSSDEpsYMaxButtonMenu_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;

            // Only this Unchecked path writes None for EpsYMax. When a different item was just
            // checked, its own handler assigns its type after UncheckAllPaintablesExcept, so this
            // None is overwritten and does not remain.
            TypeNGSSD = TypeOfNGSSD.None;
            StoreStringShellNGSSD("Generating Visual for Max Tension Strains Y");
            // The arguments match the Checked handler apart from IsChecked, which reads false
            // here.
            UpdateShellNGSSD(_legendNGSA, "Generating Visual for Max Tension Strains Y", NGSSDEpsYMaxButtonMenu.IsChecked, TypeOfNGSSD.EpsYMax);
        }
        /// <summary>
        /// The Min items are labelled as max compression. EpsYMin pairs with the Max Compression
        /// Strains Y message, while EpsYMax pairs with Max Tension.
        /// </summary>
        private void NGSSDEpsYMinButtonMenu_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            // A Checked event is also ignored while inactive or without a scenario. In that case
            // no other paintable item is unchecked and PlottingPaintableResults keeps its previous
            // value.
            if (!formActive || TypeScenario == Scenario.None) return;

            PlottingPaintableResults = true;

            // Passing sender rather than the field NGSSDEpsYMinButtonMenu lets
            // UncheckAllPaintablesExcept spare whichever item actually raised the event.
            UncheckAllPaintablesExcept(sender);

            // The type is written after the clearing above, so it survives any Unchecked handler
            // that the clearing raises and that sets None.
            TypeNGSSD = TypeOfNGSSD.EpsYMin;
            StoreStringShellNGSSD("Generating Visual for Max Compression Strains Y");
            UpdateShellNGSSD(_legendNGSA, "Generating Visual for Max Compression Strains Y", NGSSDEpsYMinButtonMenu.IsChecked, TypeOfNGSSD.EpsYMin);
        }
        /// <summary>
        /// Turns the compression strain Y view off. It resets TypeNGSSD to None but keeps passing
        /// EpsYMin, so UpdateShellNGSSD receives which result was switched off.
        /// </summary>
        private void NGSSDEpsYMinButtonMenu_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;

            TypeNGSSD = TypeOfNGSSD.None;
            StoreStringShellNGSSD("Generating Visual for Max Compression Strains Y");
            // In an Unchecked event NGSSDEpsYMinButtonMenu.IsChecked reads false. That value is
            // what separates this call from the one made on Checked.
            UpdateShellNGSSD(_legendNGSA, "Generating Visual for Max Compression Strains Y", NGSSDEpsYMinButtonMenu.IsChecked, TypeOfNGSSD.EpsYMin);
        }

        /// <summary>
        /// Shear strain XY group: mean, max tension and min (max compression) items, all passing
        /// _legendNGSA like the Y strain items above.
        /// </summary>
        private void NGSSDEpsXYMeanButtonMenu_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;

            PlottingPaintableResults = true;

            // With several paintable items, checking this one unchecks the rest. At most one NGSSD
            // result is therefore selected after a Checked handler finishes.
            UncheckAllPaintablesExcept(sender);

            // EpsXYMean is the value later Unchecked handlers compare against nothing. They
            // overwrite TypeNGSSD with None without checking which type is current.
            TypeNGSSD = TypeOfNGSSD.EpsXYMean;
            StoreStringShellNGSSD("Generating Visual for Mean Strains XY");
            UpdateShellNGSSD(_legendNGSA, "Generating Visual for Mean Strains XY", NGSSDEpsXYMeanButtonMenu.IsChecked, TypeOfNGSSD.EpsXYMean);
        }
        /// <summary>
        /// Resets the selection for the mean XY strain item, then repeats the same message and type
        /// so the display can be updated for the turned-off state.
        /// </summary>
        private void NGSSDEpsXYMeanButtonMenu_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;

            TypeNGSSD = TypeOfNGSSD.None;
            StoreStringShellNGSSD("Generating Visual for Mean Strains XY");
            UpdateShellNGSSD(_legendNGSA, "Generating Visual for Mean Strains XY", NGSSDEpsXYMeanButtonMenu.IsChecked, TypeOfNGSSD.EpsXYMean);
        }
        /// <summary>
        /// Max tension strain XY. The handler mirrors the Y version except for its message, its
        /// enum value and the menu item whose IsChecked it reads.
        /// </summary>
        private void NGSSDEpsXYMaxButtonMenu_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;

            PlottingPaintableResults = true;

            // Called before the new type is assigned, keeping the ordering rule shared by all
            // Checked handlers here.
            UncheckAllPaintablesExcept(sender);

            TypeNGSSD = TypeOfNGSSD.EpsXYMax;
            StoreStringShellNGSSD("Generating Visual for Max Tension Strains XY");
            // Reads IsChecked from NGSSDEpsXYMaxButtonMenu itself rather than from sender.
            // Renaming the item in markup requires changing this reference as well.
            UpdateShellNGSSD(_legendNGSA, "Generating Visual for Max Tension Strains XY", NGSSDEpsXYMaxButtonMenu.IsChecked, TypeOfNGSSD.EpsXYMax);
        }
        private void NGSSDEpsXYMaxButtonMenu_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            // A guard identical to the other handlers. Without a scenario, turning the item off
            // does not reset TypeNGSSD.
            if (!formActive || TypeScenario == Scenario.None) return;

            TypeNGSSD = TypeOfNGSSD.None;
            StoreStringShellNGSSD("Generating Visual for Max Tension Strains XY");
            UpdateShellNGSSD(_legendNGSA, "Generating Visual for Max Tension Strains XY", NGSSDEpsXYMaxButtonMenu.IsChecked, TypeOfNGSSD.EpsXYMax);
        }
        /// <summary>
        /// Min XY strain, reported as max compression strain XY in its message.
        /// </summary>
        private void NGSSDEpsXYMinButtonMenu_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;

            PlottingPaintableResults = true;

            UncheckAllPaintablesExcept(sender);

            // EpsXYMin is paired with the Max Compression Strains XY message in both this handler
            // and its Unchecked counterpart.
            TypeNGSSD = TypeOfNGSSD.EpsXYMin;
            StoreStringShellNGSSD("Generating Visual for Max Compression Strains XY");
            UpdateShellNGSSD(_legendNGSA, "Generating Visual for Max Compression Strains XY", NGSSDEpsXYMinButtonMenu.IsChecked, TypeOfNGSSD.EpsXYMin);
        }
        /// <summary>
        /// Unchecking the compression XY strain item clears TypeNGSSD but does not clear
        /// PlottingPaintableResults.
        /// </summary>
        private void NGSSDEpsXYMinButtonMenu_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;

            TypeNGSSD = TypeOfNGSSD.None;
            StoreStringShellNGSSD("Generating Visual for Max Compression Strains XY");
            UpdateShellNGSSD(_legendNGSA, "Generating Visual for Max Compression Strains XY", NGSSDEpsXYMinButtonMenu.IsChecked, TypeOfNGSSD.EpsXYMin);
        }

        /// <summary>
        /// Stress handlers begin here. From Sigma X through Sigma XY, the legend argument switches
        /// to _legendNGSE while the sequence of calls stays the same.
        /// </summary>
        private void NGSSDSigmaXMeanButtonMenu_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;

            PlottingPaintableResults = true;

            // Clears strain, damage or any other paintable item that is currently checked, so the
            // stress view replaces it rather than joining it.
            UncheckAllPaintablesExcept(sender);

            TypeNGSSD = TypeOfNGSSD.SigmaXMean;
            StoreStringShellNGSSD("Generating Visual for Mean Stresses X");
            // _legendNGSE is passed for every stress result, including the shell rebar stress
            // items further down.
            UpdateShellNGSSD(_legendNGSE, "Generating Visual for Mean Stresses X", NGSSDSigmaXMeanButtonMenu.IsChecked, TypeOfNGSSD.SigmaXMean);
        }
        /// <summary>
        /// Turns the mean X stress view off. The legend stays _legendNGSE so the update call
        /// matches the Checked one in everything but IsChecked.
        /// </summary>
        private void NGSSDSigmaXMeanButtonMenu_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;

            TypeNGSSD = TypeOfNGSSD.None;
            StoreStringShellNGSSD("Generating Visual for Mean Stresses X");
            UpdateShellNGSSD(_legendNGSE, "Generating Visual for Mean Stresses X", NGSSDSigmaXMeanButtonMenu.IsChecked, TypeOfNGSSD.SigmaXMean);
        }
        /// <summary>
        /// Max tension stress X follows the same Mean/Max/Min pattern as the strain groups.
        /// </summary>
        private void NGSSDSigmaXMaxButtonMenu_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;

            PlottingPaintableResults = true;

            UncheckAllPaintablesExcept(sender);

            // The assigned value must match the enum passed to UpdateShellNGSSD below. Both name
            // SigmaXMax here.
            TypeNGSSD = TypeOfNGSSD.SigmaXMax;
            StoreStringShellNGSSD("Generating Visual for Max Tension Stresses X");
            UpdateShellNGSSD(_legendNGSE, "Generating Visual for Max Tension Stresses X", NGSSDSigmaXMaxButtonMenu.IsChecked, TypeOfNGSSD.SigmaXMax);
        }
        private void NGSSDSigmaXMaxButtonMenu_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;

            TypeNGSSD = TypeOfNGSSD.None;
            StoreStringShellNGSSD("Generating Visual for Max Tension Stresses X");
            // Repeats the Checked call with IsChecked now false. The message is kept so the stored
            // string still names this result.
            UpdateShellNGSSD(_legendNGSE, "Generating Visual for Max Tension Stresses X", NGSSDSigmaXMaxButtonMenu.IsChecked, TypeOfNGSSD.SigmaXMax);
        }
        /// <summary>
        /// Min X stress, labelled max compression stress X.
        /// </summary>
        private void NGSSDSigmaXMinButtonMenu_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;

            PlottingPaintableResults = true;

            UncheckAllPaintablesExcept(sender);

            // SigmaXMin follows the mapping of the strain groups: Min means max compression.
            TypeNGSSD = TypeOfNGSSD.SigmaXMin;
            StoreStringShellNGSSD("Generating Visual for Max Compression Stresses X");
            UpdateShellNGSSD(_legendNGSE, "Generating Visual for Max Compression Stresses X", NGSSDSigmaXMinButtonMenu.IsChecked, TypeOfNGSSD.SigmaXMin);
        }
        /// <summary>
        /// Unchecked handler for the compression X stress item. It returns early under the same
        /// guard as the others.
        /// </summary>
        private void NGSSDSigmaXMinButtonMenu_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;

            TypeNGSSD = TypeOfNGSSD.None;
            StoreStringShellNGSSD("Generating Visual for Max Compression Stresses X");
            UpdateShellNGSSD(_legendNGSE, "Generating Visual for Max Compression Stresses X", NGSSDSigmaXMinButtonMenu.IsChecked, TypeOfNGSSD.SigmaXMin);
        }
        /// <summary>
        /// Mean stress Y item. Its legend, type and message names are the only differences from the
        /// X version.
        /// </summary>
        private void NGSSDSigmaYMeanButtonMenu_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;

            PlottingPaintableResults = true;

            // As in every Checked handler, clearing the others happens before TypeNGSSD is set to
            // SigmaYMean.
            UncheckAllPaintablesExcept(sender);

            TypeNGSSD = TypeOfNGSSD.SigmaYMean;
            StoreStringShellNGSSD("Generating Visual for Mean Stresses Y");
            UpdateShellNGSSD(_legendNGSE, "Generating Visual for Mean Stresses Y", NGSSDSigmaYMeanButtonMenu.IsChecked, TypeOfNGSSD.SigmaYMean);
        }
        /// <summary>
        /// Turns off the mean Y stress view by resetting TypeNGSSD to None.
        /// </summary>
        private void NGSSDSigmaYMeanButtonMenu_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;

            TypeNGSSD = TypeOfNGSSD.None;
            StoreStringShellNGSSD("Generating Visual for Mean Stresses Y");
            UpdateShellNGSSD(_legendNGSE, "Generating Visual for Mean Stresses Y", NGSSDSigmaYMeanButtonMenu.IsChecked, TypeOfNGSSD.SigmaYMean);
        }
        /// <summary>
        /// Max tension stress Y, using _legendNGSE.
        /// </summary>
        private void NGSSDSigmaYMaxButtonMenu_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;

            PlottingPaintableResults = true;

            UncheckAllPaintablesExcept(sender);

            TypeNGSSD = TypeOfNGSSD.SigmaYMax;
            StoreStringShellNGSSD("Generating Visual for Max Tension Stresses Y");
            // Reads IsChecked from NGSSDSigmaYMaxButtonMenu, which is true inside this Checked
            // event.
            UpdateShellNGSSD(_legendNGSE, "Generating Visual for Max Tension Stresses Y", NGSSDSigmaYMaxButtonMenu.IsChecked, TypeOfNGSSD.SigmaYMax);
        }
        /// <summary>
        /// Unchecked counterpart of the max tension stress Y item, with the same message and type.
        /// </summary>
        private void NGSSDSigmaYMaxButtonMenu_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;

            TypeNGSSD = TypeOfNGSSD.None;
            StoreStringShellNGSSD("Generating Visual for Max Tension Stresses Y");
            UpdateShellNGSSD(_legendNGSE, "Generating Visual for Max Tension Stresses Y", NGSSDSigmaYMaxButtonMenu.IsChecked, TypeOfNGSSD.SigmaYMax);
        }
        /// <summary>
        /// Min stress Y, reported as max compression stress Y.
        /// </summary>
        private void NGSSDSigmaYMinButtonMenu_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;

            PlottingPaintableResults = true;

            UncheckAllPaintablesExcept(sender);

            TypeNGSSD = TypeOfNGSSD.SigmaYMin;
            StoreStringShellNGSSD("Generating Visual for Max Compression Stresses Y");
            UpdateShellNGSSD(_legendNGSE, "Generating Visual for Max Compression Stresses Y", NGSSDSigmaYMinButtonMenu.IsChecked, TypeOfNGSSD.SigmaYMin);
        }
        /// <summary>
        /// Clears the selection when the compression Y stress item is turned off.
        /// </summary>
        private void NGSSDSigmaYMinButtonMenu_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;

            TypeNGSSD = TypeOfNGSSD.None;
            StoreStringShellNGSSD("Generating Visual for Max Compression Stresses Y");
            UpdateShellNGSSD(_legendNGSE, "Generating Visual for Max Compression Stresses Y", NGSSDSigmaYMinButtonMenu.IsChecked, TypeOfNGSSD.SigmaYMin);
        }

        /// <summary>
        /// In-plane shear stress XY group, the last stress group for the shell itself, using
        /// _legendNGSE.
        /// </summary>
        private void NGSSDSigmaXYMeanButtonMenu_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;

            PlottingPaintableResults = true;

            UncheckAllPaintablesExcept(sender);

            TypeNGSSD = TypeOfNGSSD.SigmaXYMean;
            StoreStringShellNGSSD("Generating Visual for Mean Stresses XY");
            // SigmaXYMean and the mean XY stress message travel together into UpdateShellNGSSD.
            UpdateShellNGSSD(_legendNGSE, "Generating Visual for Mean Stresses XY", NGSSDSigmaXYMeanButtonMenu.IsChecked, TypeOfNGSSD.SigmaXYMean);
        }
        /// <summary>
        /// The Unchecked handler for mean XY stress resets TypeNGSSD but keeps passing SigmaXYMean.
        /// </summary>
        private void NGSSDSigmaXYMeanButtonMenu_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;

            TypeNGSSD = TypeOfNGSSD.None;
            StoreStringShellNGSSD("Generating Visual for Mean Stresses XY");
            UpdateShellNGSSD(_legendNGSE, "Generating Visual for Mean Stresses XY", NGSSDSigmaXYMeanButtonMenu.IsChecked, TypeOfNGSSD.SigmaXYMean);
        }
        /// <summary>
        /// Max tension stress XY. Checking it unchecks every other paintable item before SigmaXYMax
        /// is stored.
        /// </summary>
        private void NGSSDSigmaXYMaxButtonMenu_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;

            PlottingPaintableResults = true;

            UncheckAllPaintablesExcept(sender);

            TypeNGSSD = TypeOfNGSSD.SigmaXYMax;
            StoreStringShellNGSSD("Generating Visual for Max Tension Stresses XY");
            UpdateShellNGSSD(_legendNGSE, "Generating Visual for Max Tension Stresses XY", NGSSDSigmaXYMaxButtonMenu.IsChecked, TypeOfNGSSD.SigmaXYMax);
        }
        /// <summary>
        /// Turns the max tension XY stress view off, leaving PlottingPaintableResults set.
        /// </summary>
        private void NGSSDSigmaXYMaxButtonMenu_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;

            TypeNGSSD = TypeOfNGSSD.None;
            StoreStringShellNGSSD("Generating Visual for Max Tension Stresses XY");
            UpdateShellNGSSD(_legendNGSE, "Generating Visual for Max Tension Stresses XY", NGSSDSigmaXYMaxButtonMenu.IsChecked, TypeOfNGSSD.SigmaXYMax);
        }
        /// <summary>
        /// Min stress XY, labelled max compression stress XY.
        /// </summary>
        private void NGSSDSigmaXYMinButtonMenu_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;

            PlottingPaintableResults = true;

            UncheckAllPaintablesExcept(sender);

            TypeNGSSD = TypeOfNGSSD.SigmaXYMin;
            StoreStringShellNGSSD("Generating Visual for Max Compression Stresses XY");
            UpdateShellNGSSD(_legendNGSE, "Generating Visual for Max Compression Stresses XY", NGSSDSigmaXYMinButtonMenu.IsChecked, TypeOfNGSSD.SigmaXYMin);
        }
        /// <summary>
        /// Unchecked counterpart for the compression XY stress item.
        /// </summary>
        private void NGSSDSigmaXYMinButtonMenu_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;

            TypeNGSSD = TypeOfNGSSD.None;
            StoreStringShellNGSSD("Generating Visual for Max Compression Stresses XY");
            UpdateShellNGSSD(_legendNGSE, "Generating Visual for Max Compression Stresses XY", NGSSDSigmaXYMinButtonMenu.IsChecked, TypeOfNGSSD.SigmaXYMin);
        }

        /// <summary>
        /// Damage handlers begin here and pass _legendNGDA. Tension damage offers Mean and Max
        /// items only, mapped to TractDMean and TractDMax.
        /// </summary>
        private void NGSSDTractDMeanButtonMenu_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;

            PlottingPaintableResults = true;

            UncheckAllPaintablesExcept(sender);

            TypeNGSSD = TypeOfNGSSD.TractDMean;
            StoreStringShellNGSSD("Generating Visual for Mean Tension Damage");
            // Damage results share _legendNGDA, so a change to that legend affects tension,
            // compression and accumulated plastic damage together.
            UpdateShellNGSSD(_legendNGDA, "Generating Visual for Mean Tension Damage", NGSSDTractDMeanButtonMenu.IsChecked, TypeOfNGSSD.TractDMean);
        }
        /// <summary>
        /// Turning off mean tension damage resets TypeNGSSD and sends TractDMean with the false
        /// IsChecked.
        /// </summary>
        private void NGSSDTractDMeanButtonMenu_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;

            TypeNGSSD = TypeOfNGSSD.None;
            StoreStringShellNGSSD("Generating Visual for Mean Tension Damage");
            UpdateShellNGSSD(_legendNGDA, "Generating Visual for Mean Tension Damage", NGSSDTractDMeanButtonMenu.IsChecked, TypeOfNGSSD.TractDMean);
        }
        /// <summary>
        /// Max tension damage item. It follows the same ordering of steps as the strain and stress
        /// handlers.
        /// </summary>
        private void NGSSDTractDMaxButtonMenu_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;

            PlottingPaintableResults = true;

            UncheckAllPaintablesExcept(sender);

            TypeNGSSD = TypeOfNGSSD.TractDMax;
            StoreStringShellNGSSD("Generating Visual for Max Tension Damage");
            // TractDMax is the type passed whether the item is being turned on here or off in the
            // handler below.
            UpdateShellNGSSD(_legendNGDA, "Generating Visual for Max Tension Damage", NGSSDTractDMaxButtonMenu.IsChecked, TypeOfNGSSD.TractDMax);
        }
        private void NGSSDTractDMaxButtonMenu_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;

            TypeNGSSD = TypeOfNGSSD.None;
            StoreStringShellNGSSD("Generating Visual for Max Tension Damage");
            UpdateShellNGSSD(_legendNGDA, "Generating Visual for Max Tension Damage", NGSSDTractDMaxButtonMenu.IsChecked, TypeOfNGSSD.TractDMax);
        }

        /// <summary>
        /// Compression damage offers Mean and Max items, both passing _legendNGDA.
        /// </summary>
        private void NGSSDCompDMeanButtonMenu_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;

            PlottingPaintableResults = true;

            UncheckAllPaintablesExcept(sender);

            TypeNGSSD = TypeOfNGSSD.CompDMean;
            StoreStringShellNGSSD("Generating Visual for Mean Compression Damage");
            UpdateShellNGSSD(_legendNGDA, "Generating Visual for Mean Compression Damage", NGSSDCompDMeanButtonMenu.IsChecked, TypeOfNGSSD.CompDMean);
        }

        /// <summary>
        /// Turns off the mean compression damage view, resetting the selection to None.
        /// </summary>
        private void NGSSDCompDMeanButtonMenu_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;

            TypeNGSSD = TypeOfNGSSD.None;
            StoreStringShellNGSSD("Generating Visual for Mean Compression Damage");
            UpdateShellNGSSD(_legendNGDA, "Generating Visual for Mean Compression Damage", NGSSDCompDMeanButtonMenu.IsChecked, TypeOfNGSSD.CompDMean);
        }
        /// <summary>
        /// Max compression damage. Here Max is used for compression directly, unlike the strain and
        /// stress groups where Min carries the compression label.
        /// </summary>
        private void NGSSDCompDMaxButtonMenu_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;

            PlottingPaintableResults = true;

            UncheckAllPaintablesExcept(sender);

            TypeNGSSD = TypeOfNGSSD.CompDMax;
            StoreStringShellNGSSD("Generating Visual for Max Compression Damage");
            // The message "Max Compression Damage" pairs with CompDMax, whereas for stresses the
            // same wording pairs with a Min type.
            UpdateShellNGSSD(_legendNGDA, "Generating Visual for Max Compression Damage", NGSSDCompDMaxButtonMenu.IsChecked, TypeOfNGSSD.CompDMax);
        }

        /// <summary>
        /// Unchecked counterpart of max compression damage. It returns early under the usual guard.
        /// </summary>
        private void NGSSDCompDMaxButtonMenu_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;

            TypeNGSSD = TypeOfNGSSD.None;
            StoreStringShellNGSSD("Generating Visual for Max Compression Damage");
            UpdateShellNGSSD(_legendNGDA, "Generating Visual for Max Compression Damage", NGSSDCompDMaxButtonMenu.IsChecked, TypeOfNGSSD.CompDMax);
        }

        /// <summary>
        /// Accumulated plastic damage has Mean and Max items, both passing _legendNGDA.
        /// </summary>
        private void NGSSDAPSMeanButtonMenu_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;

            PlottingPaintableResults = true;

            UncheckAllPaintablesExcept(sender);

            TypeNGSSD = TypeOfNGSSD.APSMean;
            StoreStringShellNGSSD("Generating Visual for Mean Accumulated Plastic Damage");
            // APSMean is shown against the damage legend rather than the strain legend, despite
            // being a plastic quantity.
            UpdateShellNGSSD(_legendNGDA, "Generating Visual for Mean Accumulated Plastic Damage", NGSSDAPSMeanButtonMenu.IsChecked, TypeOfNGSSD.APSMean);
        }

        /// <summary>
        /// Turns the mean accumulated plastic damage view off and resets TypeNGSSD.
        /// </summary>
        private void NGSSDAPSMeanButtonMenu_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;

            TypeNGSSD = TypeOfNGSSD.None;
            StoreStringShellNGSSD("Generating Visual for Mean Accumulated Plastic Damage");
            UpdateShellNGSSD(_legendNGDA, "Generating Visual for Mean Accumulated Plastic Damage", NGSSDAPSMeanButtonMenu.IsChecked, TypeOfNGSSD.APSMean);
        }
        /// <summary>
        /// Max accumulated plastic damage, using the same sequence of calls as the other Checked
        /// handlers.
        /// </summary>
        private void NGSSDAPSMaxButtonMenu_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;

            PlottingPaintableResults = true;

            UncheckAllPaintablesExcept(sender);

            TypeNGSSD = TypeOfNGSSD.APSMax;
            StoreStringShellNGSSD("Generating Visual for Max Accumulated Plastic Damage");
            UpdateShellNGSSD(_legendNGDA, "Generating Visual for Max Accumulated Plastic Damage", NGSSDAPSMaxButtonMenu.IsChecked, TypeOfNGSSD.APSMax);
        }
        /// <summary>
        /// Unchecked handler for max accumulated plastic damage. It sends APSMax with IsChecked now
        /// false.
        /// </summary>
        private void NGSSDAPSMaxButtonMenu_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;

            TypeNGSSD = TypeOfNGSSD.None;
            StoreStringShellNGSSD("Generating Visual for Max Accumulated Plastic Damage");
            UpdateShellNGSSD(_legendNGDA, "Generating Visual for Max Accumulated Plastic Damage", NGSSDAPSMaxButtonMenu.IsChecked, TypeOfNGSSD.APSMax);
        }

        /// <summary>
        /// Shell rebar strain items pass _legendNGSA, the same legend as the shell strain groups at
        /// the top.
        /// </summary>
        private void NGSSDRebarsSAMeanButtonMenu_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;

            PlottingPaintableResults = true;

            UncheckAllPaintablesExcept(sender);

            TypeNGSSD = TypeOfNGSSD.RebarsSAMean;
            StoreStringShellNGSSD("Generating Visual for Mean Shell Rebars Strains");
            // RebarsSAMean is kept in TypeNGSSD until another item's Unchecked handler or this
            // item's own Unchecked handler writes None.
            UpdateShellNGSSD(_legendNGSA, "Generating Visual for Mean Shell Rebars Strains", NGSSDRebarsSAMeanButtonMenu.IsChecked, TypeOfNGSSD.RebarsSAMean);
        }

        /// <summary>
        /// Turns off the mean rebar strain view, passing _legendNGSA with the false IsChecked.
        /// </summary>
        private void NGSSDRebarsSAMeanButtonMenu_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;

            TypeNGSSD = TypeOfNGSSD.None;
            StoreStringShellNGSSD("Generating Visual for Mean Shell Rebars Strains");
            UpdateShellNGSSD(_legendNGSA, "Generating Visual for Mean Shell Rebars Strains", NGSSDRebarsSAMeanButtonMenu.IsChecked, TypeOfNGSSD.RebarsSAMean);
        }
        /// <summary>
        /// Max tension rebar strain. Checking it clears any other paintable result first.
        /// </summary>
        private void NGSSDRebarsSAMaxButtonMenu_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;

            PlottingPaintableResults = true;

            UncheckAllPaintablesExcept(sender);

            TypeNGSSD = TypeOfNGSSD.RebarsSAMax;
            StoreStringShellNGSSD("Generating Visual for Max Tension Shell Rebars Strains");
            // Reads IsChecked from NGSSDRebarsSAMaxButtonMenu, which is true while this Checked
            // event runs.
            UpdateShellNGSSD(_legendNGSA, "Generating Visual for Max Tension Shell Rebars Strains", NGSSDRebarsSAMaxButtonMenu.IsChecked, TypeOfNGSSD.RebarsSAMax);
        }
        /// <summary>
        /// Unchecked counterpart of the max tension rebar strain item.
        /// </summary>
        private void NGSSDRebarsSAMaxButtonMenu_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;

            TypeNGSSD = TypeOfNGSSD.None;
            StoreStringShellNGSSD("Generating Visual for Max Tension Shell Rebars Strains");
            UpdateShellNGSSD(_legendNGSA, "Generating Visual for Max Tension Shell Rebars Strains", NGSSDRebarsSAMaxButtonMenu.IsChecked, TypeOfNGSSD.RebarsSAMax);
        }
        /// <summary>
        /// Min rebar strain, reported as max compression rebar strain.
        /// </summary>
        private void NGSSDRebarsSAMinButtonMenu_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;

            PlottingPaintableResults = true;

            UncheckAllPaintablesExcept(sender);

            TypeNGSSD = TypeOfNGSSD.RebarsSAMin;
            StoreStringShellNGSSD("Generating Visual for Max Compression Shell Rebars Strains");
            UpdateShellNGSSD(_legendNGSA, "Generating Visual for Max Compression Shell Rebars Strains", NGSSDRebarsSAMinButtonMenu.IsChecked, TypeOfNGSSD.RebarsSAMin);
        }
        /// <summary>
        /// Clears the selection when the compression rebar strain item is turned off.
        /// </summary>
        private void NGSSDRebarsSAMinButtonMenu_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;

            TypeNGSSD = TypeOfNGSSD.None;
            StoreStringShellNGSSD("Generating Visual for Max Compression Shell Rebars Strains");
            UpdateShellNGSSD(_legendNGSA, "Generating Visual for Max Compression Shell Rebars Strains", NGSSDRebarsSAMinButtonMenu.IsChecked, TypeOfNGSSD.RebarsSAMin);
        }
        /// <summary>
        /// Shell rebar stress items switch to _legendNGSE, matching the shell stress groups.
        /// </summary>
        private void NGSSDRebarsSEMeanButtonMenu_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;

            PlottingPaintableResults = true;

            UncheckAllPaintablesExcept(sender);

            TypeNGSSD = TypeOfNGSSD.RebarsSEMean;
            StoreStringShellNGSSD("Generating Visual for Mean Shell Rebars Stresses");
            // RebarsSEMean is passed alongside the mean rebar stress message and _legendNGSE.
            UpdateShellNGSSD(_legendNGSE, "Generating Visual for Mean Shell Rebars Stresses", NGSSDRebarsSEMeanButtonMenu.IsChecked, TypeOfNGSSD.RebarsSEMean);
        }
        /// <summary>
        /// Turns off the mean rebar stress view and resets TypeNGSSD to None.
        /// </summary>
        private void NGSSDRebarsSEMeanButtonMenu_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;

            TypeNGSSD = TypeOfNGSSD.None;
            StoreStringShellNGSSD("Generating Visual for Mean Shell Rebars Stresses");
            UpdateShellNGSSD(_legendNGSE, "Generating Visual for Mean Shell Rebars Stresses", NGSSDRebarsSEMeanButtonMenu.IsChecked, TypeOfNGSSD.RebarsSEMean);
        }
        /// <summary>
        /// Max tension rebar stress follows the same ordering as the other handlers: the guard,
        /// then the flag, then clearing the others, and only then the new type.
        /// </summary>
        private void NGSSDRebarsSEMaxButtonMenu_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;

            PlottingPaintableResults = true;

            UncheckAllPaintablesExcept(sender);

            TypeNGSSD = TypeOfNGSSD.RebarsSEMax;
            StoreStringShellNGSSD("Generating Visual for Max Tension Shell Rebars Stresses");
            // The last handler passes _legendNGSE with RebarsSEMax. IsChecked reads true here, so
            // the update receives the turned-on state.
            UpdateShellNGSSD(_legendNGSE, "Generating Visual for Max Tension Shell Rebars Stresses", NGSSDRebarsSEMaxButtonMenu.IsChecked, TypeOfNGSSD.RebarsSEMax);
        }
    }
}
