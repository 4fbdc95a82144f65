using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Controls;

using Xceed.Wpf.Toolkit;

using Diamond.Common;
using Diamond.Common.Models;
using Diamond.Common.Entities;
using Diamond.Library;

namespace Diamond
{
    /// <summary>
    /// Logique d'interaction pour MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// | function to generate the ModelVisual3D for forces and moments in beams elements |
        /// </summary>
        /// <param name="stressType"></param>
        /// <param name="mnvColors"></param>
        /// <param name="_spForcesInBeams"></param>
        /// <param name="withDisplacement"></param>
        private void GenForcesInBeams(TypeOfStress stressType, ref ModelVisual3D mnvColors, ref StackPanel _spForcesInBeams, bool withDisplacement)
        {
            double scaleForce = 0;
            double scaleMoment = 0;

            mnvColors = new ModelVisual3D();

            var nodes = ListNodes;

            double scaleDisplacement = UadScale.Value ?? 1;
            double value1 = 0, value2 = 0, value3 = 0;
            double middleValue = 0;

            Point3D pt_c1 = new Point3D();
            Point3D pt_c2 = new Point3D();
            Point3D pt_c3 = new Point3D();
            Vector3D u = new Vector3D();

            if (stressType != TypeOfStress.AXIAL_STIFFNESS &&
                stressType != TypeOfStress.BENDING_STIFFNESS &&
                stressType != TypeOfStress.BENDING_STIFFNESSY &&
                stressType != TypeOfStress.BENDING_STIFFNESSZ &&
                stressType != TypeOfStress.AXIAL_FORCE &&
                stressType != TypeOfStress.SHEAR_FORCE_VY &&
                stressType != TypeOfStress.BENDING_MOMENT_MY &&
                stressType != TypeOfStress.SHEAR_FORCE_VZ &&
                stressType != TypeOfStress.BENDING_MOMENT_MZ &&
                stressType != TypeOfStress.BENDING_MOMENT_MW
                )
            {
                mnvColors = null;
                return;
            }

            StressOptions.setMinMaxFromStepAndStressType(this.Times.SelectedIndex, stressType);

            bool flagToAddTextBlock = false;
            _spForcesInBeams.Children.Clear();
            switch (stressType)
            {
                case TypeOfStress.AXIAL_STIFFNESS:
                    _spForcesInBeams.Children.Add(new TextBlock { Text = "AXIAL STIFFNESS :", FontWeight = FontWeights.Bold });
                    flagToAddTextBlock = true;
                    break;
                case TypeOfStress.BENDING_STIFFNESS:
                    _spForcesInBeams.Children.Add(new TextBlock { Text = "BENDING STIFFNESS :", FontWeight = FontWeights.Bold });
                    flagToAddTextBlock = true;
                    break;
                case TypeOfStress.BENDING_STIFFNESSY:
                    _spForcesInBeams.Children.Add(new TextBlock { Text = "BENDING STIFFNESS Y :", FontWeight = FontWeights.Bold });
                    flagToAddTextBlock = true;
                    break;
                case TypeOfStress.BENDING_STIFFNESSZ:
                    _spForcesInBeams.Children.Add(new TextBlock { Text = "BENDING STIFFNESS Z :", FontWeight = FontWeights.Bold });
                    flagToAddTextBlock = true;
                    break;
                case TypeOfStress.AXIAL_FORCE:
                    _spForcesInBeams.Children.Add(new TextBlock { Text = "AXIAL FORCES :", FontWeight = FontWeights.Bold });
                    flagToAddTextBlock = true;
                    break;
                case TypeOfStress.BENDING_MOMENT_MY:
                    _spForcesInBeams.Children.Add(new TextBlock { Text = "BENDING MOMENTS MY:", FontWeight = FontWeights.Bold });
                    flagToAddTextBlock = true;
                    break;
                case TypeOfStress.BENDING_MOMENT_MZ:
                    _spForcesInBeams.Children.Add(new TextBlock { Text = "BENDING MOMENTS MZ :", FontWeight = FontWeights.Bold });
                    flagToAddTextBlock = true;
                    break;
                case TypeOfStress.BENDING_MOMENT_MW:
                    _spForcesInBeams.Children.Add(new TextBlock { Text = "BENDING MOMENTS MW :", FontWeight = FontWeights.Bold });
                    flagToAddTextBlock = true;
                    break;
                case TypeOfStress.SHEAR_FORCE_VY:
                    _spForcesInBeams.Children.Add(new TextBlock { Text = "SHEAR FORCES VY :", FontWeight = FontWeights.Bold });
                    flagToAddTextBlock = true;
                    break;
                case TypeOfStress.SHEAR_FORCE_VZ:
                    _spForcesInBeams.Children.Add(new TextBlock { Text = "SHEAR FORCES VZ :", FontWeight = FontWeights.Bold });
                    flagToAddTextBlock = true;
                    break;
                default:
                    break;
            }
            if (flagToAddTextBlock) StressOptions.CalculateValues(ref _spForcesInBeams);
            double min = StressOptions.GetDefaultMin();
            double max = StressOptions.GetDefaultMax();
            double selectedMin = StressOptions.GetSelectedMin();
            double selectedMax = StressOptions.GetSelectedMax();
            double step = StressOptions.GetStepValue();
            int nbCurveColors = StressOptions.GetNBCurves();
            bool automatic = StressOptions.IsAutomatic();
            TypeOfPaint typePaint = StressOptions.GetPaintType();
            List<Point3D>[] lpColor = new List<Point3D>[nbCurveColors + 1];
            for (int i = 0; i <= nbCurveColors; i++)
            {
                lpColor[i] = new List<Point3D>();
            }

            StepDisp stepDisp = StepsDisp[this.Times.SelectedIndex];
            Displacement[] displacements = stepDisp.Displacements;

            for (int i = 0; i < NbBeams; i++)
            {
                if (Beams[i].Visible)
                {
                    int id1 = Beams[i].Node1;
                    int id2 = Beams[i].Node2;
                    int id3 = Beams[i].Node3;

                    switch (stressType)
                    {
                        case TypeOfStress.AXIAL_STIFFNESS:
                            value1 = stepDisp.EIinBeams[i, 0].AxialStiffness;

                            if (NIntegrationPoints == 2 || NIntegrationPoints == 3)
                            {
                                value2 = stepDisp.EIinBeams[i, 1].AxialStiffness;
                            }
                            if (NIntegrationPoints == 3)
                            {
                                value3 = stepDisp.EIinBeams[i, 2].AxialStiffness;
                            }
                            break;

                        case TypeOfStress.BENDING_STIFFNESS:
                            value1 = stepDisp.EIinBeams[i, 0].BendingStiffness;

                            if (NIntegrationPoints == 2 || NIntegrationPoints == 3)
                            {
                                value2 = stepDisp.EIinBeams[i, 1].BendingStiffness;
                            }
                            if (NIntegrationPoints == 3)
                            {
                                value3 = stepDisp.EIinBeams[i, 2].BendingStiffness;
                            }
                            break;

                        case TypeOfStress.BENDING_STIFFNESSY:
                            value1 = stepDisp.EIinBeams[i, 0].BendingStiffnessY;

                            if (NIntegrationPoints == 2 || NIntegrationPoints == 3)
                            {
                                value2 = stepDisp.EIinBeams[i, 1].BendingStiffnessY;
                            }
                            if (NIntegrationPoints == 3)
                            {
                                value3 = stepDisp.EIinBeams[i, 2].BendingStiffnessY;
                            }
                            break;

                        case TypeOfStress.BENDING_STIFFNESSZ:
                            value1 = stepDisp.EIinBeams[i, 0].BendingStiffnessZ;

                            if (NIntegrationPoints == 2 || NIntegrationPoints == 3)
                            {
                                value2 = stepDisp.EIinBeams[i, 1].BendingStiffnessZ;
                            }
                            if (NIntegrationPoints == 3)
                            {
                                value3 = stepDisp.EIinBeams[i, 2].BendingStiffnessZ;
                            }
                            break;

                        case TypeOfStress.AXIAL_FORCE:
                            value1 = stepDisp.MNVForcesInBeams[i, 0].AxialForce;

                            if (NIntegrationPoints == 2 || NIntegrationPoints == 3)
                            {
                                value2 = stepDisp.MNVForcesInBeams[i, 1].AxialForce;
                            }
                            if (NIntegrationPoints == 3)
                            {
                                value3 = stepDisp.MNVForcesInBeams[i, 2].AxialForce;
                            }
                            break;

                        case TypeOfStress.SHEAR_FORCE_VY:
                            value1 = stepDisp.MNVForcesInBeams[i, 0].ShearForceVy;

                            if (NIntegrationPoints == 2 || NIntegrationPoints == 3)
                            {
                                value2 = stepDisp.MNVForcesInBeams[i, 1].ShearForceVy;
                            }
                            if (NIntegrationPoints == 3)
                            {
                                value3 = stepDisp.MNVForcesInBeams[i, 2].ShearForceVy;
                            }
                            break;

                        case TypeOfStress.BENDING_MOMENT_MY:
                            value1 = stepDisp.MNVForcesInBeams[i, 0].BendingMomentMy;

                            if (NIntegrationPoints == 2 || NIntegrationPoints == 3)
                            {
                                value2 = stepDisp.MNVForcesInBeams[i, 1].BendingMomentMy;
                            }
                            if (NIntegrationPoints == 3)
                            {
                                value3 = stepDisp.MNVForcesInBeams[i, 2].BendingMomentMy;
                            }
                            break;

                        case TypeOfStress.SHEAR_FORCE_VZ:
                            value1 = stepDisp.MNVForcesInBeams[i, 0].ShearForceVz;

                            if (NIntegrationPoints == 2 || NIntegrationPoints == 3)
                            {
                                value2 = stepDisp.MNVForcesInBeams[i, 1].ShearForceVz;
                            }
                            if (NIntegrationPoints == 3)
                            {
                                value3 = stepDisp.MNVForcesInBeams[i, 2].ShearForceVz;
                            }
                            break;

                        case TypeOfStress.BENDING_MOMENT_MZ:
                            value1 = stepDisp.MNVForcesInBeams[i, 0].BendingMomentMz;

                            if (NIntegrationPoints == 2 || NIntegrationPoints == 3)
                            {
                                value2 = stepDisp.MNVForcesInBeams[i, 1].BendingMomentMz;
                            }
                            if (NIntegrationPoints == 3)
                            {
                                value3 = stepDisp.MNVForcesInBeams[i, 2].BendingMomentMz;
                            }
                            break;

                        case TypeOfStress.BENDING_MOMENT_MW:
                            value1 = stepDisp.MNVForcesInBeams[i, 0].WarpingMomentMw;
                            value2 = stepDisp.MNVForcesInBeams[i, 1].WarpingMomentMw;
                            if (NIntegrationPoints == 3)
                                value3 = stepDisp.MNVForcesInBeams[i, 2].WarpingMomentMw;
                            break;

                        default:
                            break;
                    }

                    if (NIntegrationPoints == 2)
                        value3 = (value1 + value2) * 0.5;

                    MathLib.ExtremityForce(NIntegrationPoints, value1, value2, value3, ref scaleForce, ref scaleMoment);
                    switch (NIntegrationPoints)
                    {
                        case 2:
                            middleValue = (value1 + value2) * 0.5;
                            break;
                        case 3:
                            middleValue = value2;
                            break;
                        default:
                            break;
                    }

                    pt_c1 = nodes[id1];
                    pt_c2 = nodes[id2];
                    pt_c3 = nodes[id3];

                    // on ajoute au pool de point les lignes qui vont servir à afficher la courbe
                    BeamTemperature3D(pt_c1, pt_c3, scaleForce, middleValue, nbCurveColors, min, max, step, automatic, selectedMin, selectedMax, lpColor);
                    BeamTemperature3D(pt_c3, pt_c2, middleValue, scaleMoment, nbCurveColors, min, max, step, automatic, selectedMin, selectedMax, lpColor);
                }
            }

            for (int i = 0; i <= nbCurveColors; i++)
            {
                int n = lpColor[i].Count;
                if (n == 0)
                    continue;
                double thick = Convert.ToDouble(this.BeamLineThick);
                List<Point3D> lp = new List<Point3D>(2);
                for (int j = 0; j < lpColor[i].Count / 2; j++)
                {
                    lp.Add(lpColor[i][2 * j]);
                    lp.Add(lpColor[i][(2 * j) + 1]);
                }
                if (stressType == TypeOfStress.AXIAL_STIFFNESS ||
                                stressType == TypeOfStress.BENDING_STIFFNESS ||
                                stressType == TypeOfStress.BENDING_STIFFNESSY ||
                                stressType == TypeOfStress.BENDING_STIFFNESSZ)
                {
                    Color col = Convertor.GenerateColor(typePaint == TypeOfPaint.AUTO_STEP_01 ? true : false, automatic ? i + 1 : i, automatic ? nbCurveColors + 1 : nbCurveColors - 1, this.isnormalpalette);
                    col.A = (byte)((Convert.ToDouble(this.BeamLineOpacity) / 100) * 255);
                    mnvColors.Children.Add(new LineGroupVisual3D(lp, col, thick, 1 / Math.Sqrt(this.curView.Vp.ActualWidth * this.curView.Vp.ActualWidth + this.curView.Vp.ActualHeight * this.curView.Vp.ActualHeight), this.Scale, this.Rot, Camera.LookDirection, null, TypeOfElement.BAR));
                }
                else
                {
                    Color col = Convertor.GenerateColor(typePaint == TypeOfPaint.AUTO_STEP_01 ? true : false, automatic ? i + 1 : i, automatic ? nbCurveColors + 1 : nbCurveColors - 1, true);
                    col.A = (byte)((Convert.ToDouble(this.BeamLineOpacity) / 100) * 255);
                    mnvColors.Children.Add(new LineGroupVisual3D(lp, col, thick, 1 / Math.Sqrt(this.curView.Vp.ActualWidth * this.curView.Vp.ActualWidth + this.curView.Vp.ActualHeight * this.curView.Vp.ActualHeight), this.Scale, this.Rot, Camera.LookDirection, null, TypeOfElement.BAR));
                }
            }
        }

        /// <summary>
        /// | function to generate the ModelVisual3D for NGSSD in shells elements |
        /// </summary>
        /// <param name="stressType"></param>
        /// <param name="NGSSDforce"></param>
        private void GenNGSSDInShells(TypeOfNGSSD stressType, ref ModelVisual3D NGSSDforce)
        {
            NGSSDforce = new ModelVisual3D();

            if (stressType != TypeOfNGSSD.Shell_and_rebars_strain_at_Mid_xx &&
                stressType != TypeOfNGSSD.Shell_and_rebars_strain_at_Mid_yy &&
                stressType != TypeOfNGSSD.Shell_and_rebars_strain_at_Mid_xy &&
                stressType != TypeOfNGSSD.Shell_and_rebars_strain_at_Mid_Tresca &&
                stressType != TypeOfNGSSD.Shell_and_rebars_strain_at_Mid_Mises &&
                stressType != TypeOfNGSSD.Shell_and_rebars_strain_at_Mid_Rankine_1 &&
                stressType != TypeOfNGSSD.Shell_and_rebars_strain_at_Mid_Rankine_2 &&
                stressType != TypeOfNGSSD.Shell_and_rebars_strain_at_Mid_Rankine_3 &&
                stressType != TypeOfNGSSD.Shell_and_rebars_strain_at_Mid_of_max_of_modulus_of_principal_directions &&
                stressType != TypeOfNGSSD.Shell_and_rebars_strain_at_Top_xx &&
                stressType != TypeOfNGSSD.Shell_and_rebars_strain_at_Top_yy &&
                stressType != TypeOfNGSSD.Shell_and_rebars_strain_at_Top_xy &&
                stressType != TypeOfNGSSD.Shell_and_rebars_stress_f11_at_Mid_xx &&
                stressType != TypeOfNGSSD.Shell_stress_f11_at_Mid_yy &&
                stressType != TypeOfNGSSD.Shell_stress_f11_at_Mid_xy &&
                stressType != TypeOfNGSSD.Shell_stress_f11_at_Mid_Tresca &&
                stressType != TypeOfNGSSD.Shell_stress_f11_at_Mid_Mises &&
                stressType != TypeOfNGSSD.Shell_stress_f11_at_Mid_Rankine_1 &&
                stressType != TypeOfNGSSD.Shell_stress_f11_at_Mid_Rankine_2 &&
                stressType != TypeOfNGSSD.Shell_stress_f11_at_Mid_Rankine_3 &&
                stressType != TypeOfNGSSD.Shell_stress_f11_at_Mid_of_max_of_modulus_of_principal_directions &&
                stressType != TypeOfNGSSD.Shell_and_rebars_stress_f11_at_Top_xx &&
                stressType != TypeOfNGSSD.Shell_stress_f11_at_Top_yy &&
                stressType != TypeOfNGSSD.Shell_stress_f11_at_Top_xy &&
                stressType != TypeOfNGSSD.Shell_damages_fd1AtMid &&
                stressType != TypeOfNGSSD.Shell_damages_fd2AtMid &&
                stressType != TypeOfNGSSD.Shell_damages_fd3AtMid &&
                stressType != TypeOfNGSSD.Shell_damages_fd4AtMid &&
                stressType != TypeOfNGSSD.Shell_damages_fd5AtMid &&
                stressType != TypeOfNGSSD.Shell_damages_fd6AtMid
                )
            {
                return;
            }

            NGSSDOptions.setMinMaxFromStepAndStressType(this.Times.SelectedIndex, stressType);

            bool flagToAddTextBlock = false;

            Color cNoneColor = new Color();
            bool nc_adjusted = true;
            Color cMeshColor = new Color();
            switch (stressType)
            {
                case TypeOfNGSSD.Shell_and_rebars_strain_at_Mid_xx:
                    nc_adjusted = true;
                    NGSSDOptions.isnormalpalette_shells = true;
                    break;
                case TypeOfNGSSD.Shell_and_rebars_strain_at_Mid_yy:
                    nc_adjusted = true;
                    NGSSDOptions.isnormalpalette_shells = true;
                    break;
                case TypeOfNGSSD.Shell_and_rebars_strain_at_Mid_xy:
                    nc_adjusted = false;
                    NGSSDOptions.isnormalpalette_shells = false;
                    break;
                case TypeOfNGSSD.Shell_and_rebars_strain_at_Mid_Tresca:
                    nc_adjusted = true;
                    NGSSDOptions.isnormalpalette_shells = true;
                    break;
                case TypeOfNGSSD.Shell_and_rebars_strain_at_Mid_Mises:
                    nc_adjusted = true;
                    NGSSDOptions.isnormalpalette_shells = true;
                    break;
                case TypeOfNGSSD.Shell_and_rebars_strain_at_Mid_Rankine_1:
                    nc_adjusted = false;
                    NGSSDOptions.isnormalpalette_shells = false;
                    break;
                case TypeOfNGSSD.Shell_and_rebars_strain_at_Mid_Rankine_2:
                    nc_adjusted = true;
                    NGSSDOptions.isnormalpalette_shells = true;
                    break;
                case TypeOfNGSSD.Shell_and_rebars_strain_at_Mid_Rankine_3:
                    nc_adjusted = true;
                    NGSSDOptions.isnormalpalette_shells = true;
                    break;
                case TypeOfNGSSD.Shell_and_rebars_strain_at_Mid_of_max_of_modulus_of_principal_directions:
                    nc_adjusted = false;
                    NGSSDOptions.isnormalpalette_shells = false;
                    break;
                case TypeOfNGSSD.Shell_and_rebars_strain_at_Top_xx:
                    nc_adjusted = true;
                    NGSSDOptions.isnormalpalette_shells = true;
                    break;
                case TypeOfNGSSD.Shell_and_rebars_strain_at_Top_yy:
                    nc_adjusted = true;
                    NGSSDOptions.isnormalpalette_shells = true;
                    break;
                case TypeOfNGSSD.Shell_and_rebars_strain_at_Top_xy:
                    nc_adjusted = false;
                    NGSSDOptions.isnormalpalette_shells = false;
                    break;
                case TypeOfNGSSD.Shell_and_rebars_stress_f11_at_Mid_xx:
                    nc_adjusted = true;
                    NGSSDOptions.isnormalpalette_shells = true;
                    break;
                case TypeOfNGSSD.Shell_stress_f11_at_Mid_yy:
                    nc_adjusted = true;
                    NGSSDOptions.isnormalpalette_shells = true;
                    break;
                case TypeOfNGSSD.Shell_stress_f11_at_Mid_xy:
                    nc_adjusted = false;
                    NGSSDOptions.isnormalpalette_shells = false;
                    break;
                case TypeOfNGSSD.Shell_stress_f11_at_Mid_Tresca:
                    nc_adjusted = true;
                    NGSSDOptions.isnormalpalette_shells = true;
                    break;
                case TypeOfNGSSD.Shell_stress_f11_at_Mid_Mises:
                    nc_adjusted = true;
                    NGSSDOptions.isnormalpalette_shells = true;
                    break;
                case TypeOfNGSSD.Shell_stress_f11_at_Mid_Rankine_1:
                    nc_adjusted = false;
                    NGSSDOptions.isnormalpalette_shells = false;
                    break;
                case TypeOfNGSSD.Shell_stress_f11_at_Mid_Rankine_2:
                    nc_adjusted = true;
                    NGSSDOptions.isnormalpalette_shells = true;
                    break;
                case TypeOfNGSSD.Shell_stress_f11_at_Mid_Rankine_3:
                    nc_adjusted = true;
                    NGSSDOptions.isnormalpalette_shells = true;
                    break;
                case TypeOfNGSSD.Shell_stress_f11_at_Mid_of_max_of_modulus_of_principal_directions:
                    nc_adjusted = false;
                    NGSSDOptions.isnormalpalette_shells = false;
                    break;
                case TypeOfNGSSD.Shell_and_rebars_stress_f11_at_Top_xx:
                    nc_adjusted = true;
                    NGSSDOptions.isnormalpalette_shells = true;
                    break;
                case TypeOfNGSSD.Shell_stress_f11_at_Top_yy:
                    nc_adjusted = true;
                    NGSSDOptions.isnormalpalette_shells = true;
                    break;
                case TypeOfNGSSD.Shell_stress_f11_at_Top_xy:
                    nc_adjusted = false;
                    NGSSDOptions.isnormalpalette_shells = false;
                    break;
                case TypeOfNGSSD.Shell_damages_fd1AtMid:
                    nc_adjusted = true;
                    NGSSDOptions.isnormalpalette_shells = true;
                    break;
                case TypeOfNGSSD.Shell_damages_fd2AtMid:
                    nc_adjusted = true;
                    NGSSDOptions.isnormalpalette_shells = true;
                    break;
                case TypeOfNGSSD.Shell_damages_fd3AtMid:
                    nc_adjusted = true;
                    NGSSDOptions.isnormalpalette_shells = true;
                    break;
                case TypeOfNGSSD.Shell_damages_fd4AtMid:
                    nc_adjusted = true;
                    NGSSDOptions.isnormalpalette_shells = true;
                    break;
                case TypeOfNGSSD.Shell_damages_fd5AtMid:
                    nc_adjusted = true;
                    NGSSDOptions.isnormalpalette_shells = true;
                    break;
                case TypeOfNGSSD.Shell_damages_fd6AtMid:
                    nc_adjusted = true;
                    NGSSDOptions.isnormalpalette_shells = true;
                    break;
            }

            _spNGSSDInShells.Children.Clear();

            switch (stressType)
            {
                case TypeOfNGSSD.Shell_and_rebars_strain_at_Mid_xx:
                case TypeOfNGSSD.Shell_and_rebars_strain_at_Mid_yy:
                case TypeOfNGSSD.Shell_and_rebars_strain_at_Mid_xy:
                case TypeOfNGSSD.Shell_and_rebars_strain_at_Mid_Tresca:
                case TypeOfNGSSD.Shell_and_rebars_strain_at_Mid_Mises:
                case TypeOfNGSSD.Shell_and_rebars_strain_at_Mid_Rankine_1:
                case TypeOfNGSSD.Shell_and_rebars_strain_at_Mid_Rankine_2:
                case TypeOfNGSSD.Shell_and_rebars_strain_at_Mid_Rankine_3:
                case TypeOfNGSSD.Shell_and_rebars_strain_at_Mid_of_max_of_modulus_of_principal_directions:
                case TypeOfNGSSD.Shell_and_rebars_strain_at_Top_xx:
                case TypeOfNGSSD.Shell_and_rebars_strain_at_Top_yy:
                case TypeOfNGSSD.Shell_and_rebars_strain_at_Top_xy:
                    _spNGSSDInShells.Children.Add(new TextBlock { Text = "SHELL AND REBARS SHELL STRAINS :", FontWeight = FontWeights.Bold });
                    flagToAddTextBlock = true;
                    break;

                case TypeOfNGSSD.Shell_and_rebars_stress_f11_at_Mid_xx:
                case TypeOfNGSSD.Shell_stress_f11_at_Mid_yy:
                case TypeOfNGSSD.Shell_stress_f11_at_Mid_xy:
                case TypeOfNGSSD.Shell_stress_f11_at_Mid_Tresca:
                case TypeOfNGSSD.Shell_stress_f11_at_Mid_Mises:
                case TypeOfNGSSD.Shell_stress_f11_at_Mid_Rankine_1:
                case TypeOfNGSSD.Shell_stress_f11_at_Mid_Rankine_2:
                case TypeOfNGSSD.Shell_stress_f11_at_Mid_Rankine_3:
                case TypeOfNGSSD.Shell_stress_f11_at_Mid_of_max_of_modulus_of_principal_directions:
                case TypeOfNGSSD.Shell_and_rebars_stress_f11_at_Top_xx:
                case TypeOfNGSSD.Shell_stress_f11_at_Top_yy:
                case TypeOfNGSSD.Shell_stress_f11_at_Top_xy:
                    _spNGSSDInShells.Children.Add(new TextBlock { Text = "SHELL AND REBARS SHELL STRESSES :", FontWeight = FontWeights.Bold });
                    flagToAddTextBlock = true;
                    break;

                case TypeOfNGSSD.Shell_damages_fd1AtMid:
                case TypeOfNGSSD.Shell_damages_fd2AtMid:
                case TypeOfNGSSD.Shell_damages_fd3AtMid:
                case TypeOfNGSSD.Shell_damages_fd4AtMid:
                case TypeOfNGSSD.Shell_damages_fd5AtMid:
                case TypeOfNGSSD.Shell_damages_fd6AtMid:
                    _spNGSSDInShells.Children.Add(new TextBlock { Text = "SHELL DAMAGES :", FontWeight = FontWeights.Bold });
                    flagToAddTextBlock = true;
                    break;

                default:
                    break;
            }
            if (flagToAddTextBlock) NGSSDOptions.CalculateValues(ref _spNGSSDInShells);
            double min = NGSSDOptions.GetDefaultMin();
            double max = NGSSDOptions.GetDefaultMax();
            double selectedMin = NGSSDOptions.GetSelectedMin();
            double selectedMax = NGSSDOptions.GetSelectedMax();
            double step = NGSSDOptions.GetStepValue();
            int nbCurveColors = NGSSDOptions.GetNBCurves();
            bool automatic = NGSSDOptions.IsAutomatic();
            TypeOfPaint typePaint = NGSSDOptions.GetPaintType();
            Model3DGroup m3dg = new Model3DGroup();

            bool flagToSummarize = false;

            Int32Collection[] tabIndicesCurves = new Int32Collection[nbCurveColors + 1];
            Point3DCollection[] tabPositionsCurves = new Point3DCollection[nbCurveColors + 1];
            Material[] tabMaterialCurves = new Material[nbCurveColors + 1];
            List<Point3D> positiveCurves = new List<Point3D>(NbShells * 16);
            List<Point3D> negativeCurves = new List<Point3D>(NbShells * 16);
            for (int i = 0; i <= nbCurveColors; i++)
            {
                tabIndicesCurves[i] = new Int32Collection(NbShells * 16 / 4 * 6);
                tabPositionsCurves[i] = new Point3DCollection(NbShells * 16);
                Brush b = new SolidColorBrush(Convertor.GenerateColor(typePaint == TypeOfPaint.AUTO_STEP_01 ? true : false, automatic ? i + 1 : i, automatic ? nbCurveColors + 1 : nbCurveColors - 1, nc_adjusted));
                tabMaterialCurves[i] = new DiffuseMaterial(b);
                tabMaterialCurves[i].Freeze();
            }

            StepDisp stepDisp = StepsDisp[this.Times.SelectedIndex];

            for (int iter = 0; iter < NbShells; iter++)
            {
                if (!Shells[iter].Visible)
                    continue;

                flagToSummarize = true;

                List<Point3D>[] lp = null;
                List<Point3D> pos = null, neg = null;

                PlotNGSSDInShells(iter, stepDisp, stressType, nbCurveColors, min, selectedMin, step, max, selectedMax, automatic, out pos, out neg, out lp);
                if (pos != null && pos.Count > 0)
                {
                    positiveCurves.AddRange(pos);
                }

                if (neg != null && neg.Count > 0)
                {
                    negativeCurves.AddRange(neg);
                }

                for (int i = 0; i <= nbCurveColors; i++)
                {
                    int oldNumIndex = tabPositionsCurves[i].Count;
                    for (int j = 0; j < lp[i].Count; j++)
                        tabPositionsCurves[i].Add(lp[i][j]);

                    for (int j = 0; j < lp[i].Count / 4; j++)
                    {
                        tabIndicesCurves[i].Add(oldNumIndex + 4 * j);
                        tabIndicesCurves[i].Add(oldNumIndex + 1 + 4 * j);
                        tabIndicesCurves[i].Add(oldNumIndex + 2 + 4 * j);

                        tabIndicesCurves[i].Add(oldNumIndex + 2 + 4 * j);
                        tabIndicesCurves[i].Add(oldNumIndex + 3 + 4 * j);
                        tabIndicesCurves[i].Add(oldNumIndex + 4 * j);
                    }
                }
            }

            if (flagToSummarize == true)
            {
                //Set the mesh colored
                for (int i = 0; i <= nbCurveColors; i++)
                {
                    if (tabPositionsCurves[i].Count == 0)
                        continue;
                    tabIndicesCurves[i].Freeze();
                    tabPositionsCurves[i].Freeze();
                    GeometryModel3D gm = new GeometryModel3D
                    {
                        Geometry = new MeshGeometry3D
                        {
                            Positions = tabPositionsCurves[i],
                            TriangleIndices = tabIndicesCurves[i],
                        },
                        Material = tabMaterialCurves[i],
                        BackMaterial = tabMaterialCurves[i]
                    };
                    m3dg.Children.Add(gm);
                }

                if (positiveCurves.Count > 0)
                    NGSSDforce.Children.Add(new LineGroupVisual3D(positiveCurves, cNoneColor, 1, 1 / Math.Sqrt(this.curView.Vp.ActualWidth * this.curView.Vp.ActualWidth + this.curView.Vp.ActualHeight * this.curView.Vp.ActualHeight), this.Scale, this.Rot, Camera.LookDirection, null, TypeOfElement.BAR));
                if (negativeCurves.Count > 0)
                    NGSSDforce.Children.Add(new LineGroupVisual3D(negativeCurves, cMeshColor, 1, 1 / Math.Sqrt(this.curView.Vp.ActualWidth * this.curView.Vp.ActualWidth + this.curView.Vp.ActualHeight * this.curView.Vp.ActualHeight), this.Scale, this.Rot, Camera.LookDirection, null, TypeOfElement.BAR));

                NGSSDforce.Content = m3dg;
            }
        }
    }
}
