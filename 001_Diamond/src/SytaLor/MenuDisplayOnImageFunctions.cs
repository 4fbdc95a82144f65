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
            if (!formActive || TypeScenario == Scenario.SecantStiffness) return;

            TypeNGSSD = TypeOfNGSSD.None;
            StoreStringShellNGSSD("Generating Visual for Mean Strains Y");
            UpdateShellNGSSD(_legendNGSA, "Generating Visual for Mean Strains Y", NGSSDEpsYMeanButtonMenu.IsChecked, TypeOfNGSSD.EpsYMean);
        }
        private void NGSSDEpsYMaxButtonMenu_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.SecantStiffness) return;

            PlottingPaintableResults = true;

            UncheckAllPaintablesExcept(sender);

            TypeNGSSD = TypeOfNGSSD.EpsYMaxTrac;
            StoreStringShellNGSSD("Generating Visual for Max Tension Strains Y");
            UpdateShellNGSSD(_legendNGSA, "Generating Visual for Max Tension Strains Y", NGSSDEpsYMaxButtonMenu.IsChecked, TypeOfNGSSD.EpsYMaxTrac);
        }
        private void NGSSDEpsYMaxButtonMenu_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.SecantStiffness) return;

            TypeNGSSD = TypeOfNGSSD.None;
            StoreStringShellNGSSD("Generating Visual for Max Tension Strains Y");
            UpdateShellNGSSD(_legendNGSA, "Generating Visual for Max Tension Strains Y", NGSSDEpsYMaxButtonMenu.IsChecked, TypeOfNGSSD.EpsYMaxTrac);
        }
        private void NGSSDEpsYMinButtonMenu_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.SecantStiffness) return;

            PlottingPaintableResults = true;

            UncheckAllPaintablesExcept(sender);

            TypeNGSSD = TypeOfNGSSD.EpsYMaxComp;
            StoreStringShellNGSSD("Generating Visual for Max Compression Strains Y");
            UpdateShellNGSSD(_legendNGSA, "Generating Visual for Max Compression Strains Y", NGSSDEpsYMinButtonMenu.IsChecked, TypeOfNGSSD.EpsYMaxComp);
        }
        private void NGSSDEpsYMinButtonMenu_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.SecantStiffness) return;

            TypeNGSSD = TypeOfNGSSD.None;
            StoreStringShellNGSSD("Generating Visual for Max Compression Strains Y");
            UpdateShellNGSSD(_legendNGSA, "Generating Visual for Max Compression Strains Y", NGSSDEpsYMinButtonMenu.IsChecked, TypeOfNGSSD.EpsYMaxComp);
        }

        private void NGSSDEpsXYMeanButtonMenu_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.SecantStiffness) return;

            PlottingPaintableResults = true;

            UncheckAllPaintablesExcept(sender);

            TypeNGSSD = TypeOfNGSSD.EpsXYMean;
            StoreStringShellNGSSD("Generating Visual for Mean Strains XY");
            UpdateShellNGSSD(_legendNGSA, "Generating Visual for Mean Strains XY", NGSSDEpsXYMeanButtonMenu.IsChecked, TypeOfNGSSD.EpsXYMean);
        }
        private void NGSSDEpsXYMeanButtonMenu_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.SecantStiffness) return;

            TypeNGSSD = TypeOfNGSSD.None;
            StoreStringShellNGSSD("Generating Visual for Mean Strains XY");
            UpdateShellNGSSD(_legendNGSA, "Generating Visual for Mean Strains XY", NGSSDEpsXYMeanButtonMenu.IsChecked, TypeOfNGSSD.EpsXYMean);
        }
        private void NGSSDEpsXYMaxButtonMenu_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.SecantStiffness) return;

            PlottingPaintableResults = true;

            UncheckAllPaintablesExcept(sender);

            TypeNGSSD = TypeOfNGSSD.EpsXYMaxTrac;
            StoreStringShellNGSSD("Generating Visual for Max Tension Strains XY");
            UpdateShellNGSSD(_legendNGSA, "Generating Visual for Max Tension Strains XY", NGSSDEpsXYMaxButtonMenu.IsChecked, TypeOfNGSSD.EpsXYMaxTrac);
        }
        private void NGSSDEpsXYMaxButtonMenu_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.SecantStiffness) return;

            TypeNGSSD = TypeOfNGSSD.None;
            StoreStringShellNGSSD("Generating Visual for Max Tension Strains XY");
            UpdateShellNGSSD(_legendNGSA, "Generating Visual for Max Tension Strains XY", NGSSDEpsXYMaxButtonMenu.IsChecked, TypeOfNGSSD.EpsXYMaxTrac);
        }
        private void NGSSDEpsXYMinButtonMenu_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.SecantStiffness) return;

            PlottingPaintableResults = true;

            UncheckAllPaintablesExcept(sender);

            TypeNGSSD = TypeOfNGSSD.EpsXYMaxComp;
            StoreStringShellNGSSD("Generating Visual for Max Compression Strains XY");
            UpdateShellNGSSD(_legendNGSA, "Generating Visual for Max Compression Strains XY", NGSSDEpsXYMinButtonMenu.IsChecked, TypeOfNGSSD.EpsXYMaxComp);
        }
        private void NGSSDEpsXYMinButtonMenu_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.SecantStiffness) return;

            TypeNGSSD = TypeOfNGSSD.None;
            StoreStringShellNGSSD("Generating Visual for Max Compression Strains XY");
            UpdateShellNGSSD(_legendNGSA, "Generating Visual for Max Compression Strains XY", NGSSDEpsXYMinButtonMenu.IsChecked, TypeOfNGSSD.EpsXYMaxComp);
        }

        private void NGSSDSigmaXMeanButtonMenu_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.SecantStiffness) return;

            PlottingPaintableResults = true;

            UncheckAllPaintablesExcept(sender);

            TypeNGSSD = TypeOfNGSSD.SigmaXMean;
            StoreStringShellNGSSD("Generating Visual for Mean Stresses X");
            UpdateShellNGSSD(_legendNGSE, "Generating Visual for Mean Stresses X", NGSSDSigmaXMeanButtonMenu.IsChecked, TypeOfNGSSD.SigmaXMean);
        }
        private void NGSSDSigmaXMeanButtonMenu_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.SecantStiffness) return;

            TypeNGSSD = TypeOfNGSSD.None;
            StoreStringShellNGSSD("Generating Visual for Mean Stresses X");
            UpdateShellNGSSD(_legendNGSE, "Generating Visual for Mean Stresses X", NGSSDSigmaXMeanButtonMenu.IsChecked, TypeOfNGSSD.SigmaXMean);
        }
        private void NGSSDSigmaXMaxButtonMenu_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.SecantStiffness) return;

            PlottingPaintableResults = true;

            UncheckAllPaintablesExcept(sender);

            TypeNGSSD = TypeOfNGSSD.SigmaXMaxTrac;
            StoreStringShellNGSSD("Generating Visual for Max Tension Stresses X");
            UpdateShellNGSSD(_legendNGSE, "Generating Visual for Max Tension Stresses X", NGSSDSigmaXMaxButtonMenu.IsChecked, TypeOfNGSSD.SigmaXMaxTrac);
        }
        private void NGSSDSigmaXMaxButtonMenu_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.SecantStiffness) return;

            TypeNGSSD = TypeOfNGSSD.None;
            StoreStringShellNGSSD("Generating Visual for Max Tension Stresses X");
            UpdateShellNGSSD(_legendNGSE, "Generating Visual for Max Tension Stresses X", NGSSDSigmaXMaxButtonMenu.IsChecked, TypeOfNGSSD.SigmaXMaxTrac);
        }
        private void NGSSDSigmaXMinButtonMenu_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.SecantStiffness) return;

            PlottingPaintableResults = true;

            UncheckAllPaintablesExcept(sender);

            TypeNGSSD = TypeOfNGSSD.SigmaXMaxComp;
            StoreStringShellNGSSD("Generating Visual for Max Compression Stresses X");
            UpdateShellNGSSD(_legendNGSE, "Generating Visual for Max Compression Stresses X", NGSSDSigmaXMinButtonMenu.IsChecked, TypeOfNGSSD.SigmaXMaxComp);
        }
        private void NGSSDSigmaXMinButtonMenu_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.SecantStiffness) return;

            TypeNGSSD = TypeOfNGSSD.None;
            StoreStringShellNGSSD("Generating Visual for Max Compression Stresses X");
            UpdateShellNGSSD(_legendNGSE, "Generating Visual for Max Compressionn Stresses X", NGSSDSigmaXMinButtonMenu.IsChecked, TypeOfNGSSD.SigmaXMaxComp);
        }
        private void NGSSDSigmaYMeanButtonMenu_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.SecantStiffness) return;

            PlottingPaintableResults = true;

            UncheckAllPaintablesExcept(sender);

            TypeNGSSD = TypeOfNGSSD.SigmaYMean;
            StoreStringShellNGSSD("Generating Visual for Mean Stresses Y");
            UpdateShellNGSSD(_legendNGSE, "Generating Visual for Mean Stresses Y", NGSSDSigmaYMeanButtonMenu.IsChecked, TypeOfNGSSD.SigmaYMean);
        }
        private void NGSSDSigmaYMeanButtonMenu_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.SecantStiffness) return;

            TypeNGSSD = TypeOfNGSSD.None;
            StoreStringShellNGSSD("Generating Visual for Mean Stresses Y");
            UpdateShellNGSSD(_legendNGSE, "Generating Visual for Mean Stresses Y", NGSSDSigmaYMeanButtonMenu.IsChecked, TypeOfNGSSD.SigmaYMean);
        }
        private void NGSSDSigmaYMaxButtonMenu_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.SecantStiffness) return;

            PlottingPaintableResults = true;

            UncheckAllPaintablesExcept(sender);

            TypeNGSSD = TypeOfNGSSD.SigmaYMaxTrac;
            StoreStringShellNGSSD("Generating Visual for Max Tension Stresses Y");
            UpdateShellNGSSD(_legendNGSE, "Generating Visual for Max Tension Stresses Y", NGSSDSigmaYMaxButtonMenu.IsChecked, TypeOfNGSSD.SigmaYMaxTrac);
        }
        private void NGSSDSigmaYMaxButtonMenu_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.SecantStiffness) return;

            TypeNGSSD = TypeOfNGSSD.None;
            StoreStringShellNGSSD("Generating Visual for Max Tension Stresses Y");
            UpdateShellNGSSD(_legendNGSE, "Generating Visual for Max Tension Stresses Y", NGSSDSigmaYMaxButtonMenu.IsChecked, TypeOfNGSSD.SigmaYMaxTrac);
        }
        private void NGSSDSigmaYMinButtonMenu_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.SecantStiffness) return;

            PlottingPaintableResults = true;

            UncheckAllPaintablesExcept(sender);

            TypeNGSSD = TypeOfNGSSD.SigmaYMaxComp;
            StoreStringShellNGSSD("Generating Visual for Max Compression Stresses Y");
            UpdateShellNGSSD(_legendNGSE, "Generating Visual for Max Compression Stresses Y", NGSSDSigmaYMinButtonMenu.IsChecked, TypeOfNGSSD.SigmaYMaxComp);
        }
        private void NGSSDSigmaYMinButtonMenu_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.SecantStiffness) return;

            TypeNGSSD = TypeOfNGSSD.None;
            StoreStringShellNGSSD("Generating Visual for Max Compression Stresses Y");
            UpdateShellNGSSD(_legendNGSE, "Generating Visual for Max Compression Stresses Y", NGSSDSigmaYMinButtonMenu.IsChecked, TypeOfNGSSD.SigmaYMaxComp);
        }

        private void NGSSDSigmaXYMeanButtonMenu_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.SecantStiffness) return;

            PlottingPaintableResults = true;

            UncheckAllPaintablesExcept(sender);

            TypeNGSSD = TypeOfNGSSD.SigmaXYMean;
            StoreStringShellNGSSD("Generating Visual for Mean Stresses XY");
            UpdateShellNGSSD(_legendNGSE, "Generating Visual for Mean Stresses XY", NGSSDSigmaXYMeanButtonMenu.IsChecked, TypeOfNGSSD.SigmaXYMean);
        }
        private void NGSSDSigmaXYMeanButtonMenu_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.SecantStiffness) return;

            TypeNGSSD = TypeOfNGSSD.None;
            StoreStringShellNGSSD("Generating Visual for Mean Stresses XY");
            UpdateShellNGSSD(_legendNGSE, "Generating Visual for Mean Stresses XY", NGSSDSigmaXYMeanButtonMenu.IsChecked, TypeOfNGSSD.SigmaXYMean);
        }
        private void NGSSDSigmaXYMaxButtonMenu_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.SecantStiffness) return;

            PlottingPaintableResults = true;

            UncheckAllPaintablesExcept(sender);

            TypeNGSSD = TypeOfNGSSD.SigmaXYMaxTrac;
            StoreStringShellNGSSD("Generating Visual for Max Tension Stresses XY");
            UpdateShellNGSSD(_legendNGSE, "Generating Visual for Max Tension Stresses XY", NGSSDSigmaXYMaxButtonMenu.IsChecked, TypeOfNGSSD.SigmaXYMaxTrac);
        }
        private void NGSSDSigmaXYMaxButtonMenu_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.SecantStiffness) return;

            TypeNGSSD = TypeOfNGSSD.None;
            StoreStringShellNGSSD("Generating Visual for Max Tension Stresses XY");
            UpdateShellNGSSD(_legendNGSE, "Generating Visual for Max Tension Stresses XY", NGSSDSigmaXYMaxButtonMenu.IsChecked, TypeOfNGSSD.SigmaXYMaxTrac);
        }
        private void NGSSDSigmaXYMinButtonMenu_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.SecantStiffness) return;

            PlottingPaintableResults = true;

            UncheckAllPaintablesExcept(sender);

            TypeNGSSD = TypeOfNGSSD.SigmaXYMaxComp;
            StoreStringShellNGSSD("Generating Visual for Max Compression Stresses XY");
            UpdateShellNGSSD(_legendNGSE, "Generating Visual for Max Compression Stresses XY", NGSSDSigmaXYMinButtonMenu.IsChecked, TypeOfNGSSD.SigmaXYMaxComp);
        }
        private void NGSSDSigmaXYMinButtonMenu_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.SecantStiffness) return;

            TypeNGSSD = TypeOfNGSSD.None;
            StoreStringShellNGSSD("Generating Visual for Max Compression Stresses XY");
            UpdateShellNGSSD(_legendNGSE, "Generating Visual for Max Compression Stresses XY", NGSSDSigmaXYMinButtonMenu.IsChecked, TypeOfNGSSD.SigmaXYMaxComp);
        }

        private void NGSSDTractDMeanButtonMenu_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.SecantStiffness) return;

            PlottingPaintableResults = true;

            UncheckAllPaintablesExcept(sender);

            TypeNGSSD = TypeOfNGSSD.DTMean;
            StoreStringShellNGSSD("Generating Visual for Mean Tension Damage");
            UpdateShellNGSSD(_legendNGDA, "Generating Visual for Mean Tension Damage", NGSSDTractDMeanButtonMenu.IsChecked, TypeOfNGSSD.DTMean);
        }
        private void NGSSDTractDMeanButtonMenu_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.SecantStiffness) return;

            TypeNGSSD = TypeOfNGSSD.None;
            StoreStringShellNGSSD("Generating Visual for Mean Tension Damage");
            UpdateShellNGSSD(_legendNGDA, "Generating Visual for Mean Tension Damage", NGSSDTractDMeanButtonMenu.IsChecked, TypeOfNGSSD.DTMean);
        }
        private void NGSSDTractDMaxButtonMenu_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.SecantStiffness) return;

            PlottingPaintableResults = true;

            UncheckAllPaintablesExcept(sender);

            TypeNGSSD = TypeOfNGSSD.DTMax;
            StoreStringShellNGSSD("Generating Visual for Max Tension Damage");
            UpdateShellNGSSD(_legendNGDA, "Generating Visual for Max Tension Damage", NGSSDTractDMaxButtonMenu.IsChecked, TypeOfNGSSD.DTMax);
        }
        private void NGSSDTractDMaxButtonMenu_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.SecantStiffness) return;

            TypeNGSSD = TypeOfNGSSD.None;
            StoreStringShellNGSSD("Generating Visual for Max Tension Damage");
            UpdateShellNGSSD(_legendNGDA, "Generating Visual for Max Tension Damage", NGSSDTractDMaxButtonMenu.IsChecked, TypeOfNGSSD.DTMax);
        }

        private void NGSSDCompDMeanButtonMenu_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.SecantStiffness) return;

            PlottingPaintableResults = true;

            UncheckAllPaintablesExcept(sender);

            TypeNGSSD = TypeOfNGSSD.DCMean;
            StoreStringShellNGSSD("Generating Visual for Mean Compression Damage");
            UpdateShellNGSSD(_legendNGDA, "Generating Visual for Mean Compression Damage", NGSSDCompDMeanButtonMenu.IsChecked, TypeOfNGSSD.DCMean);
        }

        private void NGSSDCompDMeanButtonMenu_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.SecantStiffness) return;

            TypeNGSSD = TypeOfNGSSD.None;
            StoreStringShellNGSSD("Generating Visual for Mean Compression Damage");
            UpdateShellNGSSD(_legendNGDA, "Generating Visual for Mean Compression Damage", NGSSDCompDMeanButtonMenu.IsChecked, TypeOfNGSSD.DCMean);
        }
        private void NGSSDCompDMaxButtonMenu_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.SecantStiffness) return;

            PlottingPaintableResults = true;

            UncheckAllPaintablesExcept(sender);

            TypeNGSSD = TypeOfNGSSD.DCMax;
            StoreStringShellNGSSD("Generating Visual for Max Compression Damage");
            UpdateShellNGSSD(_legendNGDA, "Generating Visual for Max Compression Damage", NGSSDCompDMaxButtonMenu.IsChecked, TypeOfNGSSD.DCMax);
        }

        private void NGSSDCompDMaxButtonMenu_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.SecantStiffness) return;

            TypeNGSSD = TypeOfNGSSD.None;
            StoreStringShellNGSSD("Generating Visual for Max Compression Damage");
            UpdateShellNGSSD(_legendNGDA, "Generating Visual for Max Compression Damage", NGSSDCompDMaxButtonMenu.IsChecked, TypeOfNGSSD.DCMax);
        }

        private void NGSSDAPSMeanButtonMenu_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.SecantStiffness) return;

            PlottingPaintableResults = true;

            UncheckAllPaintablesExcept(sender);

            TypeNGSSD = TypeOfNGSSD.DOPMean;
            StoreStringShellNGSSD("Generating Visual for Mean Accumulated Plastic Damage");
            UpdateShellNGSSD(_legendNGDA, "Generating Visual for Mean Accumulated Plastic Damage", NGSSDAPSMeanButtonMenu.IsChecked, TypeOfNGSSD.DOPMean);
        }

        private void NGSSDAPSMeanButtonMenu_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.SecantStiffness) return;

            TypeNGSSD = TypeOfNGSSD.None;
            StoreStringShellNGSSD("Generating Visual for Mean Accumulated Plastic Damage");
            UpdateShellNGSSD(_legendNGDA, "Generating Visual for Mean Accumulated Plastic Damage", NGSSDAPSMeanButtonMenu.IsChecked, TypeOfNGSSD.DOPMean);
        }
        private void NGSSDAPSMaxButtonMenu_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.SecantStiffness) return;

            PlottingPaintableResults = true;

            UncheckAllPaintablesExcept(sender);

            TypeNGSSD = TypeOfNGSSD.DOPMax;
            StoreStringShellNGSSD("Generating Visual for Max Accumulated Plastic Damage");
            UpdateShellNGSSD(_legendNGDA, "Generating Visual for Max Accumulated Plastic Damage", NGSSDAPSMaxButtonMenu.IsChecked, TypeOfNGSSD.DOPMax);
        }
        private void NGSSDAPSMaxButtonMenu_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.SecantStiffness) return;

            TypeNGSSD = TypeOfNGSSD.None;
            StoreStringShellNGSSD("Generating Visual for Max Accumulated Plastic Damage");
            UpdateShellNGSSD(_legendNGDA, "Generating Visual for Max Accumulated Plastic Damage", NGSSDAPSMaxButtonMenu.IsChecked, TypeOfNGSSD.DOPMax);
        }

        private void NGSSDRebarsSAMeanButtonMenu_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.SecantStiffness) return;

            PlottingPaintableResults = true;

            UncheckAllPaintablesExcept(sender);

            TypeNGSSD = TypeOfNGSSD.RebarsSAMean;
            StoreStringShellNGSSD("Generating Visual for Mean Shell Rebars Strainsn");
            UpdateShellNGSSD(_legendNGSA, "Generating Visual for Mean Shell Rebars Strainsn", NGSSDRebarsSAMeanButtonMenu.IsChecked, TypeOfNGSSD.RebarsSAMean);
        }

        private void NGSSDRebarsSAMeanButtonMenu_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.SecantStiffness) return;

            TypeNGSSD = TypeOfNGSSD.None;
            StoreStringShellNGSSD("Generating Visual for Mean Shell Rebars Strains");
            UpdateShellNGSSD(_legendNGSA, "Generating Visual for Mean Shell Rebars Strains", NGSSDRebarsSAMeanButtonMenu.IsChecked, TypeOfNGSSD.RebarsSAMean);
        }
        private void NGSSDRebarsSAMaxButtonMenu_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.SecantStiffness) return;

            PlottingPaintableResults = true;

            UncheckAllPaintablesExcept(sender);

            TypeNGSSD = TypeOfNGSSD.RebarsSAMaxTrac;
            StoreStringShellNGSSD("Generating Visual for Max Tension Shell Rebars Strains");
            UpdateShellNGSSD(_legendNGSA, "Generating Visual for Max Tension Shell Rebars Strains", NGSSDRebarsSAMaxButtonMenu.IsChecked, TypeOfNGSSD.RebarsSAMaxTrac);
        }
        private void NGSSDRebarsSAMaxButtonMenu_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.SecantStiffness) return;

            TypeNGSSD = TypeOfNGSSD.None;
            StoreStringShellNGSSD("Generating Visual for Max Tension Shell Rebars Strains");
            UpdateShellNGSSD(_legendNGSA, "Generating Visual for Max Tension Shell Rebars Strains", NGSSDRebarsSAMaxButtonMenu.IsChecked, TypeOfNGSSD.RebarsSAMaxTrac);
        }
        private void NGSSDRebarsSAMinButtonMenu_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.SecantStiffness) return;

            PlottingPaintableResults = true;

            UncheckAllPaintablesExcept(sender);

            TypeNGSSD = TypeOfNGSSD.RebarsSAMaxComp;
            StoreStringShellNGSSD("Generating Visual for Max Compression Shell Rebars Strains");
            UpdateShellNGSSD(_legendNGSA, "Generating Visual for Max Compression Shell Rebars Strains", NGSSDRebarsSAMinButtonMenu.IsChecked, TypeOfNGSSD.RebarsSAMaxComp);
        }
        private void NGSSDRebarsSAMinButtonMenu_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.SecantStiffness) return;

            TypeNGSSD = TypeOfNGSSD.None;
            StoreStringShellNGSSD("Generating Visual for Max Compression Shell Rebars Strains");
            UpdateShellNGSSD(_legendNGSA, "Generating Visual for Max Compression Shell Rebars Strains", NGSSDRebarsSAMinButtonMenu.IsChecked, TypeOfNGSSD.RebarsSAMaxComp);
        }
        private void NGSSDRebarsSEMeanButtonMenu_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.SecantStiffness) return;

            PlottingPaintableResults = true;

            UncheckAllPaintablesExcept(sender);

            TypeNGSSD = TypeOfNGSSD.RebarsSEMean;
            StoreStringShellNGSSD("Generating Visual for Mean Shell Rebars Stresses");
            UpdateShellNGSSD(_legendNGSE, "Generating Visual for Mean Shell Rebars Stresses", NGSSDRebarsSEMeanButtonMenu.IsChecked, TypeOfNGSSD.RebarsSEMean);
        }
        private void NGSSDRebarsSEMeanButtonMenu_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.SecantStiffness) return;

            TypeNGSSD = TypeOfNGSSD.None;
            StoreStringShellNGSSD("Generating Visual for Mean Shell Rebars Stresses");
            UpdateShellNGSSD(_legendNGSE, "Generating Visual for Mean Shell Rebars Stresses", NGSSDRebarsSEMeanButtonMenu.IsChecked, TypeOfNGSSD.RebarsSEMean);
        }
        private void NGSSDRebarsSEMaxButtonMenu_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.SecantStiffness) return;

            PlottingPaintableResults = true;

            UncheckAllPaintablesExcept(sender);

            TypeNGSSD = TypeOfNGSSD.RebarsSEMaxTrac;
            StoreStringShellNGSSD("Generating Visual for Max Tension Shell Rebars Stresses");
            UpdateShellNGSSD(_legendNGSE, "Generating Visual for Max Tension Shell Rebars Stresses", NGSSDRebarsSEMaxButtonMenu.IsChecked, TypeOfNGSSD.RebarsSEMaxTrac);
        }
    }
}
